/*
 * Links a customer to a credit type by id, with a virtual CreditType navigation into the accounts
 * module.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CreditTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerCreditTypeAgg
{
    public class CustomerCreditType : Entity
    {
        public Guid CustomerId { get; set; }

        public Guid CreditTypeId { get; set; }

        public virtual CreditType CreditType { get; set; }
    }
}
