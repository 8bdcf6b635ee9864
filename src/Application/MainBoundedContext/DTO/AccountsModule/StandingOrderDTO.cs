/*
 * Carries one standing order between a benefactor and a beneficiary account. Alongside the order's
 * own terms, it holds many flattened details of the beneficiary account, its loan case and
 * product, and the order's schedule state. The class only stores these values; nothing in it
 * computes or cross-checks them.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class StandingOrderDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BenefactorCustomerAccountId { get; set; }

        public int BeneficiaryCustomerAccountCustomerAccountTypeProductCode { get; set; }

        public int BeneficiaryCustomerAccountCustomerAccountTypeSequenceNumber { get; set; }

        public int BeneficiaryCustomerAccountCustomerAccountTypeTargetProductCode { get; set; }

        public Guid BeneficiaryCustomerAccountCustomerAccountTypeTargetProductId { get; set; }

        public Guid BeneficiaryCustomerAccountId { get; set; }

        public decimal BeneficiaryCustomerAccountLoanCaseDisbursedAmount { get; set; }

        public DateTime BeneficiaryCustomerAccountLoanCaseDisbursedDate { get; set; }

        /// <summary>
        /// This is the only nullable LoanCase field. When it is null, the other LoanCase fields are
        /// not nullable and hold either what was set or their defaults (0, or DateTime.MinValue for
        /// the disbursed date), so test this id before trusting them.
        /// </summary>
        public Guid? BeneficiaryCustomerAccountLoanCaseId { get; set; }

        /// <summary>
        /// The interest rate is a double while the amounts are decimals, so combining them needs a
        /// conversion.
        /// </summary>
        public double BeneficiaryCustomerAccountLoanCaseLoanInterestAnnualPercentageRate { get; set; }

        public int BeneficiaryCustomerAccountLoanCaseLoanInterestCalculationMode { get; set; }

        public int BeneficiaryCustomerAccountLoanCaseLoanRegistrationGracePeriod { get; set; }

        public int BeneficiaryCustomerAccountLoanCaseLoanRegistrationRoundingType { get; set; }

        public string BeneficiaryFullAccountNumber { get; set; }

        public int BeneficiaryProductProductCode { get; set; }

        public int BeneficiaryProductRoundingType { get; set; }

        public decimal ChargeFixedAmount { get; set; }

        /// <summary>
        /// This is a decimal, unlike the double ChargePercentage in LoanProductDeductibleDTO.
        /// </summary>
        public decimal ChargePercentage { get; set; }

        public int ChargeType { get; set; }

        public bool Chargeable { get; set; }

        /// <summary>
        /// This is nullable here but a plain Guid in StandingOrderBulkCopyDTO.
        /// </summary>
        public Guid? CreditTypeId { get; set; }

        public DateTime DurationEndDate { get; set; }

        public DateTime DurationStartDate { get; set; }

        public decimal FuzzyInterest { get; set; }

        public decimal FuzzyPaymentPerPeriod { get; set; }

        public decimal FuzzyPrincipal { get; set; }

        public decimal Interest { get; set; }

        public bool IsLocked { get; set; }

        public decimal PaymentPerPeriod { get; set; }

        public decimal Principal { get; set; }

        public string Remarks { get; set; }

        public DateTime ScheduleClassificationDate { get; set; }

        public decimal ScheduleCurrentBalance { get; set; }

        /// <summary>
        /// The nullable schedule fields can be null, which is distinct from zero; reading .Value on
        /// a null one throws InvalidOperationException.
        /// </summary>
        public DateTime? ScheduleDefaultDate { get; set; }

        public int? ScheduleDefaultTimeline { get; set; }

        public decimal? ScheduleDefaultedAmount { get; set; }

        public decimal? ScheduleExpectedBalance { get; set; }

        public decimal? ScheduleExpectedInterestPayment { get; set; }

        public DateTime? ScheduleExpectedPaymentDueDate { get; set; }

        public decimal? ScheduleExpectedPrincipalPayment { get; set; }

        /// <summary>
        /// This is an int here but a byte in StandingOrderBulkCopyDTO, so values above 255 do not
        /// fit there.
        /// </summary>
        public int ScheduleFrequency { get; set; }

        public decimal ScheduleInterestDefaultedAmount { get; set; }

        /// <summary>
        /// This is a plain stored flag; nothing in this class derives it from the due dates or
        /// balances.
        /// </summary>
        public bool ScheduleIsRipeForExecution { get; set; }

        public decimal? ScheduleLastPayment { get; set; }

        public DateTime? ScheduleLastPaymentDueDate { get; set; }

        public decimal? SchedulePrepaidAmount { get; set; }

        public bool ScheduleRebaseDueDate { get; set; }

        public int? ScheduleRiskClassification { get; set; }

        /// <summary>
        /// This is a string, unlike the int ScheduleRiskClassification beside it.
        /// </summary>
        public string ScheduleRiskClassificationMode { get; set; }

        public decimal ScheduleRiskClassificationModeNegligibleBalance { get; set; }

        public decimal? ScheduleRiskProvisioningAmount { get; set; }

        public double? ScheduleRiskProvisioningPercentage { get; set; }

        public decimal ScheduleStartingBalance { get; set; }

        public bool ScheduleUseStartDate { get; set; }

        public int Trigger { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// The customer id is nullable for the benefactor but not for the beneficiary, so an unset
        /// beneficiary customer id reads as Guid.Empty.
        /// </summary>
        public Guid? BenefactorCustomerAccountCustomerId { get; set; }

        public Guid BeneficiaryCustomerAccountCustomerId { get; set; }

        public string BeneficiaryProductDescription { get; set; }
    }
}
