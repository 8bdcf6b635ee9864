/*
 * Holds one queued loan disbursement: the loan case being paid out, the chart of account it posts
 * to, a description and a status byte, with navigation properties for both links.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementQueueAgg
{
    public class LoanDisbursementQueue : Entity
    {
        /// <summary>
        /// LoanDisbursementQueueFactory leaves this at zero, yet the queue search matches numeric
        /// text against it.
        /// </summary>
        public int SerialNumber { get; set; }

        public Guid LoanCaseId { get; set; }

        public virtual LoanCase LoanCase { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        public string Description { get; set; }

        public byte Status { get; set; }
    }
}
