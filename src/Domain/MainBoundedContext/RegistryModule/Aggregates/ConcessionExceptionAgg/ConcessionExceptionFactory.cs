/*
 * Builds a concession exception from a credit type id and a description, and calls
 * GenerateNewIdentity after the properties are set and before returning it.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionAgg
{
    public static class ConcessionExceptionFactory
    {
        public static ConcessionException CreateConcessionException(Guid creditTypeId, string description)
        {
            var concessionException = new ConcessionException { CreditTypeId = creditTypeId, Description = description };

            concessionException.GenerateNewIdentity();

            return concessionException;
        }
    }
}
