/*
 * Overdraft protection on a customer account: a limit, remarks and a one-byte record status. It is
 * linked to the CustomerAccount by both an id and a navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountOverdraftProtectionAgg
{
    public class CustomerAccountOverdraftProtection : Entity
    {
        public Guid CustomerAccountId { get; set; }

        public virtual CustomerAccount CustomerAccount { get; set; }

        public decimal OverdraftLimit { get; set; }

        public string Remarks { get; set; }

        public byte RecordStatus { get; set; }
    }
}
