/*
 * Records a request to reschedule a customer account into a number of periods at a fixed payment
 * per period, within a branch and posting period. It carries a status byte and two review stages,
 * audit and authorization. Each stage has its own remarks, reviewer name and nullable date.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRescheduleRequestAgg
{
    public class LoanRescheduleRequest : Entity
    {
        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public virtual CustomerAccount CustomerAccount { get; set; }

        public int NumberOfPeriods { get; set; }

        public decimal PaymentPerPeriod { get; set; }

        public string Reference { get; set; }

        public byte Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        /// <summary>
        /// Nullable so that a request not yet audited has no date. The factory leaves all review
        /// fields empty.
        /// </summary>
        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
