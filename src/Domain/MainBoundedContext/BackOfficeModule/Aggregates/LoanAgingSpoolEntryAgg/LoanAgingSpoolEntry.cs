/*
 * One customer account's line in a loan aging spool: its status and the nullable balance, payment,
 * default and provision figures recorded for it.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolEntryAgg
{
    public class LoanAgingSpoolEntry : Entity
    {
        /// <summary>
        /// Foreign key behind the virtual LoanAgingSpool navigation; the specifications filter
        /// entries by this id.
        /// </summary>
        public Guid LoanAgingSpoolId { get; set; }

        public virtual LoanAgingSpool LoanAgingSpool { get; set; }

        public Guid CustomerAccountId { get; set; }

        /// <summary>
        /// Virtual navigation; the text filter in the specifications reaches the customer through
        /// it.
        /// </summary>
        public virtual CustomerAccount CustomerAccount { get; set; }

        /// <summary>
        /// The queueable-entries filter compares this with LoanAgingSpoolEntryStatus.Queued.
        /// </summary>
        public byte Status { get; set; }

        public decimal? PrincipalBalance { get; set; }

        public decimal? InterestBalance { get; set; }

        public decimal? LastPayment { get; set; }

        public decimal? LastPrincipalPayment { get; set; }

        public decimal? LastInterestPayment { get; set; }

        public DateTime? LastPaymentDueDate { get; set; }

        public decimal? ExpectedBalance { get; set; }

        public decimal? DefaultedAmount { get; set; }

        public decimal? PrepaidAmount { get; set; }

        public int? DefaultTimeline { get; set; }

        public int? Classification { get; set; }

        public double? ProvisionPercentage { get; set; }

        public decimal? ProvisionAmount { get; set; }
    }
}
