/*
 * Describes a bank reconciliation period for one chart-of-account, with bank branch, account
 * number and balance, remarks, status, depth and authorization details. Periods form a tree
 * through ParentId, Parent and Children.
 */
using System;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationPeriodAgg
{
    public class BankReconciliationPeriod : Entity
    {
        public BankReconciliationPeriod()
        {
            // Children starts as an empty set, so child periods can be added to a new period
            // without a null check.
            Children = new HashSet<BankReconciliationPeriod>();
        }

        public Guid? ParentId { get; set; }

        public virtual BankReconciliationPeriod Parent { get; set; }

        public virtual ICollection<BankReconciliationPeriod> Children { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        public DateTime DurationStartDate { get; set; }

        public DateTime DurationEndDate { get; set; }

        /// <summary>
        /// The period's dates, kept as two columns: a self-referencing table whose owned-type and parent keys would get the
        /// same (truncated) constraint name in PostgreSQL.
        /// </summary>
        public Duration Duration
        {
            // A new Duration is built from the two stored columns on each read; there is no
            // setter, so the dates change only through DurationStartDate and DurationEndDate.
            get { return new Duration(DurationStartDate, DurationEndDate); }
        }

        public string BankBranchName { get; set; }

        public string BankAccountNumber { get; set; }

        public decimal BankAccountBalance { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }

        public int Depth { get; set; }

        public string AuthorizedBy { get; set; }

        public string AuthorizationRemarks { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
