/*
 * Holds an arrears snapshot for a loan with no identifying id: last and total payments, expected
 * due date and amounts, prepaid and defaulted sums, classification and provision. Every value is
 * nullable, so a field that is never assigned reads as null rather than zero.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanArrearsPositionDTO : BindingModelBase
    {
        public decimal? LastPayment { get; set; }

        public decimal? LastPrincipalPayment { get; set; }

        public decimal? LastInterestPayment { get; set; }

        public DateTime? LastPaymentDueDate { get; set; }

        public decimal? TotalPrincipalPayment { get; set; }

        public decimal? TotalInterestPayment { get; set; }

        public DateTime? ExpectedPaymentDueDate { get; set; }

        public decimal? ExpectedPrincipalPayment { get; set; }

        public decimal? ExpectedInterestPayment { get; set; }

        public decimal? ExpectedLoanBalance { get; set; }

        public decimal? PrepaidAmount { get; set; }

        public decimal? DefaultedAmount { get; set; }

        public DateTime? DefaultDate { get; set; }

        public int? DefaultTimeline { get; set; }

        public string ClassificationMode { get; set; }

        public decimal? ClassificationModeNegligibleBalance { get; set; }

        public int? Classification { get; set; }

        /// <summary>
        /// Provision is a double while ProvisionAmount is a decimal, so combining them needs an
        /// explicit cast.
        /// </summary>
        public double? Provision { get; set; }

        public decimal? ProvisionAmount { get; set; }
    }
}
