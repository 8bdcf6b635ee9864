/*
 * Links one customer to one concession exception and carries the concession as a Charge value with
 * free-text remarks. The id properties hold the keys, and the virtual properties expose the
 * related entities.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ConcessionExceptionEntryAgg
{
    public class ConcessionExceptionEntry : Entity
    {
        public Guid ConcessionExceptionId { get; set; }

        public virtual ConcessionException ConcessionException { get; set; }

        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public Charge Concession { get; set; }

        public string Remarks { get; set; }
    }
}
