/*
 * Records that one customer falls under one loan product exemption, with both foreign keys, their
 * navigation properties and free-text remarks; the specifications search through those
 * navigations.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionEntryAgg
{
    public class LoanProductExemptionEntry : Entity
    {
        public Guid LoanProductExemptionId { get; set; }

        public virtual LoanProductExemption LoanProductExemption { get; set; }

        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public string Remarks { get; set; }
    }
}
