/*
 * Carries one loan application as a flat property bag. It holds identifiers and display strings
 * and the status with its description. It also copies the product's registration, interest and
 * take-home settings, customer and product facts, and the applied, appraised, approved and
 * disbursed amounts. Only two members compute anything: PaddedSerialNumber formats SerialNumber,
 * and StatusDescription turns Status into text through the LoanCaseStatus enum. Every other member
 * is a plain auto-property set by callers.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanCaseDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public string FormattedCustomerMemberNumber { get; set; }

        public string LoanProductBillReferenceNumber { get; set; }

        public string LoanProductDocumentReferenceNumber { get; set; }

        public string OriginIdentifier { get; set; }

        public string PaddedBranchCode { get; set; }

        /// <summary>
        /// Read-only and derived on each read from SerialNumber, left-padded with '0' to seven
        /// characters. For example, 42 gives "0000042" and 123 gives "0000123". PadLeft never
        /// truncates, so a serial of eight or more digits, such as 12345678, comes back unchanged.
        /// With no setter, binders and mappers cannot write it.
        /// </summary>
        public string PaddedSerialNumber
        {
            get { return string.Format("{0}", SerialNumber).PadLeft(7, '0'); }
        }

        /// <summary>
        /// StatusDescription below casts this int to LoanCaseStatus; C# allows any int in that
        /// cast, so an unmatched number still casts without error.
        /// </summary>
        public int Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The LoanRegistration, LoanInterest and TakeHome members keep product settings on the
        /// case itself: ints for coded modes, bools for switches, and decimal or double for amounts
        /// and rates. Nothing in this class checks them against each other.
        /// </summary>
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
        /// This class does not check that MinimumAmount is at most MaximumAmount, or that
        /// AmountApplied lies between them.
        /// </summary>
        public decimal LoanRegistrationMaximumAmount { get; set; }

        /// <summary>
        /// This percentage and the other rate members are double while money members are decimal;
        /// combining them in C# needs an explicit cast.
        /// </summary>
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
        /// TakeHomeFixedAmount and TakeHomePercentage are non-nullable, so an unused one reads 0
        /// rather than null.
        /// </summary>
        public int TakeHomeType { get; set; }

        public decimal TakeHomeFixedAmount { get; set; }

        public double TakeHomePercentage { get; set; }

        public int SerialNumber { get; set; }

        /// <summary>
        /// Nullable, so a case with no parent keeps null rather than Guid.Empty.
        /// </summary>
        public Guid? ParentId { get; set; }

        public Guid BranchId { get; set; }

        public Guid CustomerId { get; set; }

        /// <summary>
        /// Nullable, like CustomerNonIndividualDateEstablished, so a customer record lacking the
        /// date passes null through.
        /// </summary>
        public DateTime? CustomerIndividualBirthDate { get; set; }

        public int CustomerIndividualRetirementAge { get; set; }

        public int CustomerMembershipClassCustomerType { get; set; }

        public bool CustomerMembershipClassEnforceRetirementAge { get; set; }

        public Guid? CustomerMembershipClassId { get; set; }

        public Guid? CustomerMembershipClassPrincipalInvestmentProductId { get; set; }

        public DateTime? CustomerNonIndividualDateEstablished { get; set; }

        public Guid LoanProductId { get; set; }

        public int LoanProductCode { get; set; }

        public string LoanProductDescription { get; set; }

        public bool LoanProductDisregardGracePeriodForInitialRecoveryDate { get; set; }

        public decimal LoanProductInvestmentsBalance { get; set; }

        public decimal LoanProductLatestIncome { get; set; }

        public decimal LoanProductLoanBalance { get; set; }

        public bool LoanProductRequireSecurityValidationOnRegistration { get; set; }

        public double LoanInterestAnnualPercentageRate { get; set; }

        public int LoanInterestCalculationMode { get; set; }

        public int LoanRegistrationGracePeriod { get; set; }

        public decimal LoanRegistrationInvestmentsMultiplier { get; set; }

        public int LoanRegistrationLoanProductSection { get; set; }

        public int LoanRegistrationMaximumGuarantees { get; set; }

        public bool LoanRegistrationMicrocredit { get; set; }

        public int LoanRegistrationMinimumGuarantors { get; set; }

        public decimal LoanRegistrationMinimumInterestAmount { get; set; }

        public int LoanRegistrationPaymentFrequencyPerYear { get; set; }

        public bool LoanRegistrationRebasePaymentDueDate { get; set; }

        public bool LoanRegistrationRejectIfMemberHasBalance { get; set; }

        public int LoanRegistrationRoundingType { get; set; }

        public int LoanRegistrationStandingOrderTrigger { get; set; }

        public int LoanRegistrationTermInMonths { get; set; }

        /// <summary>
        /// AmountApplied, AppraisedAmount and ApprovedAmount are non-nullable and read 0 until set.
        /// DisbursedAmount and DisbursedDate are nullable, so they can stay null until a value is
        /// assigned.
        /// </summary>
        public decimal AmountApplied { get; set; }

        public decimal AppraisedAmount { get; set; }

        public decimal ApprovedAmount { get; set; }

        public decimal? DisbursedAmount { get; set; }

        public DateTime? DisbursedDate { get; set; }

        public decimal AuditTopUpAmount { get; set; }

        public decimal MonthlyPaybackAmount { get; set; }

        public string Reference { get; set; }

        public string Remarks { get; set; }

        public double MaximumAmountPercentage { get; set; }

        public int MaximumLoanRegistrationTermInMonths { get; set; }

        public decimal TotalAttachedLoansBalance { get; set; }

        public decimal TotalLoansBalanceDivisor { get; set; }

        public int TotalNumberOfIncomes { get; set; }

        /// <summary>
        /// Computed on each read: Status is cast to LoanCaseStatus and passed to
        /// EnumHelper.GetDescription. It has no setter, and until Status is assigned it describes
        /// the value 0.
        /// </summary>
        public string StatusDescription
        {
            get { return EnumHelper.GetDescription((LoanCaseStatus)Status); }
        }
    }
}
