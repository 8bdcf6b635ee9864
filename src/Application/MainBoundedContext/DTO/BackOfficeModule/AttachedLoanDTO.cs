/*
 * Flattens a loan attached to a customer account. It holds the loan case, the account with its
 * customer and product codes, the target loan product's settings and ledger account ids, and the
 * outstanding principal, interest, penalty and carry-forward balances. The nullable partial
 * offsets, default details and standing-order dates hold values only when set, and IsSelected is a
 * per-row flag.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class AttachedLoanDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanCaseId { get; set; }

        public string LoanCaseDocumentReferenceNumber { get; set; }

        public Guid LoanCaseLoanProductId { get; set; }

        public bool LoanCaseLoanRegistrationAllowDiscretionaryTopup { get; set; }

        public bool LoanCaseLoanRegistrationPermitPartialOffsetting { get; set; }

        public Guid CustomerAccountId { get; set; }

        public Guid CustomerAccountBranchId { get; set; }

        public Guid CustomerAccountCustomerId { get; set; }

        public int CustomerAccountCustomerSerialNumber { get; set; }

        public int CustomerAccountCustomerAccountTypeProductCode { get; set; }

        public Guid CustomerAccountCustomerAccountTypeTargetProductId { get; set; }

        public int CustomerAccountCustomerAccountTypeTargetProductCode { get; set; }

        /// <summary>
        /// Nullable, so an account may have no disbursed date.
        /// </summary>
        public DateTime? CustomerAccountLoanCaseDisbursedDate { get; set; }

        public string CustomerAccountTypeTargetProductDescription { get; set; }

        public int CustomerAccountTypeTargetProductProductSection { get; set; }

        public bool CustomerAccountTypeTargetProductIsMicrocredit { get; set; }

        public bool CustomerAccountTypeTargetProductChargeClearanceFee { get; set; }

        public int CustomerAccountTypeTargetProductLoanRegistrationRoundingType { get; set; }

        public int CustomerAccountTypeTargetProductLoanRegistrationPaymentFrequencyPerYear { get; set; }

        /// <summary>
        /// A double, unlike the decimal balances, so any arithmetic mixing it with them needs an
        /// explicit cast.
        /// </summary>
        public double CustomerAccountTypeTargetProductLoanInterestOffsettingPercentageRate { get; set; }

        public bool CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting { get; set; }

        public bool CustomerAccountTypeTargetProductIsDefaultersProduct { get; set; }

        public bool CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees { get; set; }

        public decimal PrincipalBalance { get; set; }

        public decimal InterestBalance { get; set; }

        public decimal PenaltyBalance { get; set; }

        public decimal CarryForwardsBalance { get; set; }

        public decimal ClearanceCharges { get; set; }

        /// <summary>
        /// Null means no partial principal offset was given, which is different from an offset of
        /// zero.
        /// </summary>
        public decimal? PartialPrincipalOffset { get; set; }

        public decimal? LoanDefaultAmount { get; set; }

        /// <summary>
        /// Both are nullable, so null means no default timeline or classification was recorded.
        /// </summary>
        public int? LoanDefaultTimeline { get; set; }

        public int? LoanClassification { get; set; }

        /// <summary>
        /// The dates are nullable but StandingOrderPrincipal and StandingOrderInterest are not, so
        /// the amounts read zero when no standing order is set.
        /// </summary>
        public DateTime? StandingOrderDurationStartDate { get; set; }

        public DateTime? StandingOrderDurationEndDate { get; set; }

        public decimal StandingOrderPrincipal { get; set; }

        public decimal StandingOrderInterest { get; set; }

        public bool IsSelected { get; set; }

        /// <summary>
        /// These are the target product's ledger account ids. Only the penalty receivable id is
        /// nullable; the others read Guid.Empty when unset.
        /// </summary>
        public Guid CustomerAccountTypeTargetProductChartOfAccountId { get; set; }

        public Guid CustomerAccountTypeTargetProductInterestChargedChartOfAccountId { get; set; }

        public Guid CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId { get; set; }

        public Guid CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId { get; set; }

        public Guid? CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId { get; set; }

        /// <summary>
        /// Nullable like PartialPrincipalOffset; null means no partial interest offset was given,
        /// not zero.
        /// </summary>
        public decimal? PartialInterestOffset { get; set; }
    }
}
