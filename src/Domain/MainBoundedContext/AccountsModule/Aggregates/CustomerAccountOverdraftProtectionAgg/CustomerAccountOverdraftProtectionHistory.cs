/*
 * Snapshot of an overdraft protection's limit, remarks and record status, tied to that protection
 * through CustomerAccountOverdraftProtectionId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountOverdraftProtectionAgg
{
    public class CustomerAccountOverdraftProtectionHistory : Entity
    {
        public Guid CustomerAccountOverdraftProtectionId { get; set; }

        public decimal OverdraftLimit { get; set; }

        public string Remarks { get; set; }

        public byte RecordStatus { get; set; }
    }
}
