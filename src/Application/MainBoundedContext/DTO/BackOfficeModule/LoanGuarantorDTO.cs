/*
 * Describes one guarantor on a loan. It holds the guarantor customer and their shares, the loan
 * product and optional loan case, and the guaranteed and pledged amounts. It also copies the
 * guaranteed loan's balances, arrears, classification and provision. It is a plain property bag
 * with no logic.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanGuarantorDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SerialNumber { get; set; }

        public Guid CustomerId { get; set; }

        public Guid? CustomerBranchId { get; set; }

        public string CustomerFullName { get; set; }

        public string FormattedCustomerMemberNumber { get; set; }

        public int CustomerMembershipStatus { get; set; }

        public Guid? LoaneeCustomerId { get; set; }

        public Guid LoanProductId { get; set; }

        public string LoanProductDescription { get; set; }

        public int LoanProductLoanRegistrationLoanProductSection { get; set; }

        public Guid? LoanCaseId { get; set; }

        public int LoanCaseStatus { get; set; }

        public Guid LoanCaseCustomerId { get; set; }

        public decimal TotalShares { get; set; }

        public decimal CommittedShares { get; set; }

        public decimal AmountGuaranteed { get; set; }

        public decimal AmountPledged { get; set; }

        /// <summary>
        /// AppraisalFactor is a double here but a decimal in LoanGuarantorEvaluationDTO, so moving
        /// it between them needs an explicit cast.
        /// </summary>
        public double AppraisalFactor { get; set; }

        /// <summary>
        /// ApprovalStatus is a byte while Status and LoanCaseStatus are ints; they are independent
        /// values and nothing here keeps them in step.
        /// </summary>
        public byte ApprovalStatus { get; set; }

        public int Status { get; set; }

        public decimal PrincipalAttached { get; set; }

        public decimal InterestAttached { get; set; }

        /// <summary>
        /// LoanBalanceOutstanding is nullable but the principal and interest outstanding figures
        /// are not, and the class does not tie the total to their sum.
        /// </summary>
        public decimal? LoanBalanceOutstanding { get; set; }

        public decimal LoanPrincipalBalanceOutstanding { get; set; }

        public decimal LoanInterestBalanceOutstanding { get; set; }

        public decimal? LoanLastPayment { get; set; }

        public decimal? LoanLastPrincipalPayment { get; set; }

        public decimal? LoanLastInterestPayment { get; set; }

        public DateTime? LoanLastPaymentDueDate { get; set; }

        public decimal? LoanBalanceExpected { get; set; }

        public decimal? LoanPrepaidAmount { get; set; }

        public decimal? LoanDefaultAmount { get; set; }

        public int? LoanDefaultTimeline { get; set; }

        public int? LoanClassification { get; set; }

        public double? LoanLossProvisionPercentage { get; set; }

        public decimal? LoanLossProvisionAmount { get; set; }

        public DateTime CreatedDate { get; set; }

        public int CurrentGuarantees { get; set; }

        public int GuaranteeType { get; set; }
    }
}
