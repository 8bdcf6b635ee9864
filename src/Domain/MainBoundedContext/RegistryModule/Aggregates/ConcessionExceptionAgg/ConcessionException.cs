/*
 * Records a concession exception: a description tied to one credit type through CreditTypeId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionAgg
{
    public class ConcessionException : Entity
    {
        public Guid CreditTypeId { get; set; }

        public string Description { get; set; }
    }
}
