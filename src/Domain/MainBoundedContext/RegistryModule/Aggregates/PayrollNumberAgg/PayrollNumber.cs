/*
 * Holds a payroll number reference for a customer, optionally typed by a PayrollNumberType and
 * tied to a beneficiary customer account, with navigations to the customer and the type, and
 * free-text remarks.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PayrollNumberAgg
{
    public class PayrollNumber : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public Guid? PayrollNumberTypeId { get; set; }

        public virtual PayrollNumberType PayrollNumberType { get; set; }

        public Guid? BeneficiaryCustomerAccountId { get; set; }

        public string Reference { get; set; }

        public string Remarks { get; set; }
    }
}
