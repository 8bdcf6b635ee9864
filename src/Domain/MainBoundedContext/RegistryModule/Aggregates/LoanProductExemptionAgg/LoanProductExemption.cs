/*
 * Holds an exemption record that ties a description to one loan product by its id.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionAgg
{
    public class LoanProductExemption : Entity
    {
        public Guid LoanProductId { get; set; }

        public string Description { get; set; }
    }
}
