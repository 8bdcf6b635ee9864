/*
 * Carries a loan product's full configuration: code and description, principal and interest chart
 * of account ids with their codes, names and types, interest rate and calculation settings, many
 * LoanRegistration settings for appraisal, guarantors, recovery, fees and limits, take-home
 * settings and a document reference. Every member is a plain auto-property, so no setting here is
 * validated or tied to another, and consumers interpret the integer codes and flags.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class LoanProductDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public int Code { get; set; }

        public Guid InterestReceivableChartOfAccountId { get; set; }

        /// <summary>
        /// The annual rate is a double while amounts such as LoanRegistrationMinimumInterestAmount
        /// are decimal; use an explicit cast when combining them.
        /// </summary>
        public double LoanInterestAnnualPercentageRate { get; set; }

        public int LoanInterestCalculationMode { get; set; }

        public decimal LoanRegistrationMinimumInterestAmount { get; set; }

        /// <summary>
        /// LoanRegistrationPaymentFrequencyPerYear and LoanRegistrationTermInMonths are independent
        /// ints with no range check here.
        /// </summary>
        public int LoanRegistrationPaymentFrequencyPerYear { get; set; }

        public bool LoanRegistrationRebasePaymentDueDate { get; set; }

        public int LoanRegistrationRoundingType { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public string Description { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }

        public Guid InterestReceivedChartOfAccountId { get; set; }

        public Guid InterestChargedChartOfAccountId { get; set; }

        /// <summary>
        /// PenaltyReceivableChartOfAccountId is the only nullable chart of account id here; the
        /// principal and interest ones read Guid.Empty when unset.
        /// </summary>
        public Guid? PenaltyReceivableChartOfAccountId { get; set; }

        public int LoanRegistrationTermInMonths { get; set; }

        public int LoanRegistrationGracePeriod { get; set; }

        public bool LoanRegistrationRejectIfMemberHasBalance { get; set; }

        public bool IsLocked { get; set; }

        public int ChartOfAccountAccountType { get; set; }

        /// <summary>
        /// The code, name and type fields for each interest chart of account are separate fields
        /// held beside its id; changing an id does not update them.
        /// </summary>
        public int InterestChargedChartOfAccountAccountCode { get; set; }

        public string InterestChargedChartOfAccountAccountName { get; set; }

        public int InterestChargedChartOfAccountAccountType { get; set; }

        public int InterestReceivableChartOfAccountAccountCode { get; set; }

        public string InterestReceivableChartOfAccountAccountName { get; set; }

        public int InterestReceivableChartOfAccountAccountType { get; set; }

        public int InterestReceivedChartOfAccountAccountCode { get; set; }

        public string InterestReceivedChartOfAccountAccountName { get; set; }

        public int InterestReceivedChartOfAccountAccountType { get; set; }

        /// <summary>
        /// LoanRegistrationInvestmentsMultiplier is decimal, while
        /// LoanRegistrationMaximumSelfGuaranteeEligiblePercentage and
        /// LoanRegistrationPayoutRecoveryPercentage are doubles.
        /// </summary>
        public decimal LoanRegistrationInvestmentsMultiplier { get; set; }

        public int LoanRegistrationLoanProductSection { get; set; }

        public int LoanRegistrationMaximumGuarantees { get; set; }

        public bool LoanRegistrationMicrocredit { get; set; }

        public int LoanRegistrationMinimumGuarantors { get; set; }

        public int LoanRegistrationStandingOrderTrigger { get; set; }

        public int LoanRegistrationAggregateCheckOffRecoveryMode { get; set; }

        public bool LoanRegistrationAllowDiscretionaryTopup { get; set; }

        public bool LoanRegistrationAllowSelfGuarantee { get; set; }

        public bool LoanRegistrationApplyPrincipalLoanClearanceFees { get; set; }

        public bool LoanRegistrationBypassAudit { get; set; }

        public bool LoanRegistrationChargeArrearsFee { get; set; }

        public bool LoanRegistrationChargeClearanceFee { get; set; }

        public bool LoanRegistrationChargeDeductiblesFee { get; set; }

        public int LoanRegistrationConsecutiveIncome { get; set; }

        public bool LoanRegistrationConsiderInvestmentsBalanceForIncomeBasedLoanAppraisal { get; set; }

        public bool LoanRegistrationCreateStandingOrderOnLoanAudit { get; set; }

        public bool LoanRegistrationDisburseMicroLoanLessDeductions { get; set; }

        public bool LoanRegistrationDisregardDepositsBalanceForInvestmentBasedLoanAppraisal { get; set; }

        public bool LoanRegistrationEnforceConsecutiveIncomeValidation { get; set; }

        public bool LoanRegistrationEnforceSystemAppraisalRecommendation { get; set; }

        public bool LoanRegistrationEvaluateStandingOrderHistoryForArrearagesRecovery { get; set; }

        public bool LoanRegistrationExcludeOutstandingLoansOnMaximumEntitlement { get; set; }

        public int LoanRegistrationGuarantorSecurityMode { get; set; }

        public int LoanRegistrationIncomeAssessmentMode { get; set; }

        public int LoanRegistrationLoanProductCategory { get; set; }

        public bool LoanRegistrationLoaneeMustBorrowScoredLoanLimit { get; set; }

        /// <summary>
        /// LoanRegistrationMinimumAmount and LoanRegistrationMaximumAmount are set separately;
        /// nothing in this class keeps the minimum at or below the maximum.
        /// </summary>
        public decimal LoanRegistrationMaximumAmount { get; set; }

        public double LoanRegistrationMaximumSelfGuaranteeEligiblePercentage { get; set; }

        public decimal LoanRegistrationMinimumAmount { get; set; }

        public decimal LoanRegistrationMinimumInvestments { get; set; }

        public int LoanRegistrationMinimumMembershipPeriod { get; set; }

        public decimal LoanRegistrationMinimumNetDisbursementAmount { get; set; }

        public int LoanRegistrationPayoutRecoveryMode { get; set; }

        public double LoanRegistrationPayoutRecoveryPercentage { get; set; }

        public bool LoanRegistrationPermitPartialOffsetting { get; set; }

        public bool LoanRegistrationSecurityRequired { get; set; }

        public bool LoanRegistrationThrottleScheduledArrearsRecovery { get; set; }

        public bool LoanRegistrationTopupLoanAppraisalDeposits { get; set; }

        public bool LoanInterestCapitalizePerLoanCaseParameters { get; set; }

        public bool LoanInterestChargeForOffsetting { get; set; }

        public int LoanInterestChargeMode { get; set; }

        public double LoanInterestOffsettingPercentageRate { get; set; }

        public int LoanInterestRecoveryMode { get; set; }

        /// <summary>
        /// TakeHomeType is an integer code held beside a decimal fixed amount and a double
        /// percentage; this class does not choose between them.
        /// </summary>
        public int TakeHomeType { get; set; }

        public decimal TakeHomeFixedAmount { get; set; }

        public double TakeHomePercentage { get; set; }

        public string DocumentReferenceNumber { get; set; }

        /// <summary>
        /// These two flags are plain bools, false by default, like every other bool on this class.
        /// </summary>
        public bool RequireSecurityValidationOnRegistration { get; set; }

        public bool ValidateMinimumsOnLoanRegistration { get; set; }
    }
}
