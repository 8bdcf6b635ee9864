/*
 * Carries a full view of one customer account: balances, branch and customer details, the account
 * type's target product settings with their chart of account ids, loan case and loan schedule
 * figures, standing order details and audit fields. It holds values only; nothing here computes or
 * checks them, so each consumer relies on whatever filled it in.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class CustomerAccountDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public decimal CustomerAccountTypeTargetProductMinimumBalance { get; set; }

        public string AccountName { get; set; }

        /// <summary>
        /// AvailableBalance and BookBalance are set independently; this class keeps no relation
        /// between them, so changing one does not update the other.
        /// </summary>
        public decimal AvailableBalance { get; set; }

        public decimal AvailableOverdraftLimit { get; set; }

        public decimal BookBalance { get; set; }

        public int BranchCode { get; set; }

        public Guid BranchId { get; set; }

        /// <summary>
        /// A nullable Guid such as this one can be null, so readers must check HasValue before use,
        /// whereas a non-nullable Guid reads Guid.Empty when never set.
        /// </summary>
        public Guid? CustomerAccountStatementTypeProductId { get; set; }

        public int CustomerAccountTypeProductCode { get; set; }

        public int CustomerAccountTypeSequenceNumber { get; set; }

        /// <summary>
        /// Rates are held as double while balances and limits are decimal, so combining them needs
        /// an explicit cast, since C# has no implicit conversion between double and decimal.
        /// </summary>
        public double CustomerAccountTypeTargetProductAnnualPercentageYield { get; set; }

        public Guid CustomerAccountTypeTargetProductChartOfAccountId { get; set; }

        public int CustomerAccountTypeTargetProductCode { get; set; }

        public string CustomerAccountTypeTargetProductDescription { get; set; }

        public Guid CustomerAccountTypeTargetProductId { get; set; }

        public Guid CustomerAccountTypeTargetProductInterestChargedChartOfAccountId { get; set; }

        public Guid CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId { get; set; }

        public Guid CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId { get; set; }

        public bool CustomerAccountTypeTargetProductIsDefault { get; set; }

        public decimal CustomerAccountTypeTargetProductMaximumBalance { get; set; }

        public decimal CustomerAccountTypeTargetProductMaximumOverdraftLimit { get; set; }

        public Guid? CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId { get; set; }

        public bool CustomerAccountTypeTargetProductPermitMultipleCustomerAccounts { get; set; }

        public int CustomerAccountTypeTargetProductRoundingType { get; set; }

        public int CustomerAccountTypeTargetProductSection { get; set; }

        public int CustomerEmployerLoanInterestArrearsGracePeriod { get; set; }

        public string CustomerFullName { get; set; }

        public Guid CustomerId { get; set; }

        public string Description { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public string FormattedCustomerMemberNumber { get; set; }

        public decimal InterestBalance { get; set; }

        public decimal InterestDefaultAmount { get; set; }

        /// <summary>
        /// The loan figures from here on are nullable so that a missing value stays distinct from a
        /// zero amount; reading Value on one that is null throws InvalidOperationException.
        /// </summary>
        public decimal? LoanBalanceExpected { get; set; }

        public decimal? LoanCaseDisbursedAmount { get; set; }

        public DateTime? LoanCaseDisbursedDate { get; set; }

        public string LoanCaseDocumentReferenceNumber { get; set; }

        public Guid? LoanCaseId { get; set; }

        public double? LoanCaseLoanInterestAnnualPercentageRate { get; set; }

        public int? LoanCaseLoanInterestCalculationMode { get; set; }

        public int? LoanCaseLoanRegistrationGracePeriod { get; set; }

        public int? LoanCaseLoanRegistrationRoundingType { get; set; }

        public int? LoanCaseLoanRegistrationTermInMonths { get; set; }

        public string LoanCaseOriginIdentifier { get; set; }

        public int? LoanClassification { get; set; }

        /// <summary>
        /// Unlike the loan dates around it, LoanClassificationDate is not nullable, so when never
        /// assigned it holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime LoanClassificationDate { get; set; }

        public string LoanClassificationDescription { get; set; }

        /// <summary>
        /// LoanClassificationMode is a string, while LoanClassification and the other mode fields
        /// on this class are ints.
        /// </summary>
        public string LoanClassificationMode { get; set; }

        public decimal? LoanClassificationModeNegligibleBalance { get; set; }

        public decimal? LoanDefaultAmount { get; set; }

        public DateTime? LoanDefaultDate { get; set; }

        public int? LoanDefaultTimeline { get; set; }

        public DateTime? LoanExpectedPaymentDueDate { get; set; }

        public int LoanGuaranteeType { get; set; }

        public decimal? LoanInterestPaymentExpected { get; set; }

        public decimal? LoanLastInterestPayment { get; set; }

        public decimal? LoanLastPayment { get; set; }

        public DateTime? LoanLastPaymentDueDate { get; set; }

        public decimal? LoanLastPrincipalPayment { get; set; }

        public decimal? LoanLossProvisionAmount { get; set; }

        public double? LoanLossProvisionPercentage { get; set; }

        public decimal? LoanPrepaidAmount { get; set; }

        public decimal? LoanPrincipalPaymentExpected { get; set; }

        public decimal? LoanTotalInterestPayment { get; set; }

        public decimal? LoanTotalPrincipalPayment { get; set; }

        public decimal PenaltyBalance { get; set; }

        public decimal PrincipalBalance { get; set; }

        /// <summary>
        /// RecordStatus and Status are two separate integer codes; neither is derived from the
        /// other here.
        /// </summary>
        public int RecordStatus { get; set; }

        public string Remarks { get; set; }

        public int Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public bool BranchCompanyRelieveInitialAmountAttachedToGuarantor { get; set; }

        /// <summary>
        /// These two chart of account ids are nullable, unlike the interest charged, receivable and
        /// received ids above, so they may be absent while those always hold a Guid.
        /// </summary>
        public Guid? CustomerAccountTypeTargetProductInterestExpenseChartOfAccountId { get; set; }

        public Guid? CustomerAccountTypeTargetProductInterestPayableChartOfAccountId { get; set; }

        public decimal CustomerAccountTypeTargetProductOperatingBalance { get; set; }

        public bool CustomerAccountTypeTargetProductIsRefundable { get; set; }

        public string FullAccountNumber { get; set; }

        public decimal CarryForwardsBalance { get; set; }

        public decimal ClearanceCharges { get; set; }

        public bool CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees { get; set; }

        public bool CustomerAccountTypeTargetProductChargeClearanceFee { get; set; }

        public bool CustomerAccountTypeTargetProductIsDefaultersProduct { get; set; }

        public bool CustomerAccountTypeTargetProductIsMicrocredit { get; set; }

        public bool CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting { get; set; }

        /// <summary>
        /// The offsetting percentage rate is a double like the other rates, so it needs a cast
        /// before use with decimal balances.
        /// </summary>
        public double CustomerAccountTypeTargetProductLoanInterestOffsettingPercentageRate { get; set; }

        public int CustomerAccountTypeTargetProductLoanRegistrationPaymentFrequencyPerYear { get; set; }

        public int CustomerSerialNumber { get; set; }

        /// <summary>
        /// The standing order dates and id are nullable, while StandingOrderInterest,
        /// StandingOrderPrincipal and StandingOrderTrigger are not, so those three read 0 when no
        /// standing order data was set.
        /// </summary>
        public DateTime? StandingOrderDurationEndDate { get; set; }

        public DateTime? StandingOrderDurationStartDate { get; set; }

        public Guid? StandingOrderId { get; set; }

        public decimal StandingOrderInterest { get; set; }

        public decimal StandingOrderPrincipal { get; set; }

        public int StandingOrderTrigger { get; set; }

        /// <summary>
        /// ProratedPrincipalRecoveryBalance is a plain decimal with no link in this class to
        /// PrincipalBalance or any other balance.
        /// </summary>
        public decimal ProratedPrincipalRecoveryBalance { get; set; }
    }
}
