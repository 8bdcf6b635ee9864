/*
 * Holds one accrued-interest batch: its branch, the balance spool it refers to, month, reference,
 * priority and value date, a status byte, and the remarks, users and dates of its audit and
 * authorization.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchAgg
{
    public class AccruedInterestBatch : Entity
    {
        public Guid BranchId { get; set; }

        public Guid CustomerAccountBalanceSpoolId { get; set; }

        /// <summary>
        /// Navigation partner of CustomerAccountBalanceSpoolId; the batch search matches the
        /// spool's reference through it.
        /// </summary>
        public virtual CustomerAccountBalanceSpool CustomerAccountBalanceSpool { get; set; }

        public byte Month { get; set; }

        public string Reference { get; set; }

        public byte Priority { get; set; }

        public DateTime? ValueDate { get; set; }

        public bool IgnoreNegativeYield { get; set; }

        public byte Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
