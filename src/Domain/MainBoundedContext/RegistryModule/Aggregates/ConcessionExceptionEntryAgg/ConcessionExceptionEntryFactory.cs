/*
 * Creates a concession exception entry for one customer and one exception from the given values,
 * and calls GenerateNewIdentity before handing it back. Each call returns a new object.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionEntryAgg
{
    public static class ConcessionExceptionEntryFactory
    {
        public static ConcessionExceptionEntry CreateConcessionExceptionEntry(Guid concessionExceptionId, Guid customerId, Charge concession, string remarks)
        {
            var concessionExceptionEntry = new ConcessionExceptionEntry { ConcessionExceptionId = concessionExceptionId, CustomerId = customerId, Concession = concession, Remarks = remarks };

            concessionExceptionEntry.GenerateNewIdentity();

            return concessionExceptionEntry;
        }
    }
}
