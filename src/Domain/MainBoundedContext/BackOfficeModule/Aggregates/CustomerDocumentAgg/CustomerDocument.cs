/*
 * Links a description and a byte CollateralStatus code to a customer by CustomerId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CustomerDocumentAgg
{
    public class CustomerDocument : Entity
    {
        public Guid CustomerId { get; set; }

        public string Description { get; set; }

        public byte CollateralStatus { get; set; }
    }
}
