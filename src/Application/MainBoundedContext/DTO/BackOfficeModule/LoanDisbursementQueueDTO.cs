/*
 * Holds one queued loan disbursement as a flat property bag. It has the queue's own status, serial
 * number and chart of account, plus a large copy of the loan case's amounts, customer, product
 * accounts and registration and interest settings. Only PaddedSerialNumber computes anything;
 * every other member is a plain auto-property.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanDisbursementQueueDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// AvailableBalance is a plain decimal with no link to the amounts below; nothing here
        /// compares them.
        /// </summary>
        public decimal AvailableBalance { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public string FormattedLoanCaseCustomerMemberNumber { get; set; }

        public decimal LoanCaseApprovedAmount { get; set; }

        public decimal LoanCaseAuditTopUpAmount { get; set; }

        public Guid LoanCaseBranchId { get; set; }

        public Guid? LoanCaseCreditTypeId { get; set; }

        public Guid? LoanCaseCustomerEmployerId { get; set; }

        public Guid LoanCaseCustomerId { get; set; }

        /// <summary>
        /// LoanCaseDisbursedAmount is a non-nullable decimal here, while
        /// LoanCaseDTO.DisbursedAmount is nullable. Copying from there needs a null check or
        /// GetValueOrDefault, which turns null into 0.
        /// </summary>
        public decimal LoanCaseDisbursedAmount { get; set; }

        public string LoanCaseDocumentReferenceNumber { get; set; }

        public string LoanCaseElectronicDocumentId { get; set; }

        public Guid LoanCaseId { get; set; }

        /// <summary>
        /// This id, LoanCaseCreditTypeId, LoanCaseCustomerEmployerId and LoanCaseParentId are
        /// nullable, so absent links stay null rather than Guid.Empty.
        /// </summary>
        public Guid? LoanCaseLoanDisbursementModeId { get; set; }

        public double LoanCaseLoanInterestAnnualPercentageRate { get; set; }

        public int LoanCaseLoanInterestCalculationMode { get; set; }

        public int LoanCaseLoanInterestChargeMode { get; set; }

        public int LoanCaseLoanInterestRecoveryMode { get; set; }

        public Guid LoanCaseLoanProductChartOfAccountId { get; set; }

        public int LoanCaseLoanProductCode { get; set; }

        public bool LoanCaseLoanProductComputeDeductibleChargeOnTopUp { get; set; }

        public int LoanCaseLoanProductDeductiblesBasisValue { get; set; }

        public string LoanCaseLoanProductDescription { get; set; }

        public bool LoanCaseLoanProductDisregardGracePeriodForInitialRecoveryDate { get; set; }

        public Guid LoanCaseLoanProductId { get; set; }

        public Guid LoanCaseLoanProductInterestChargedChartOfAccountId { get; set; }

        public Guid LoanCaseLoanProductInterestReceivableChartOfAccountId { get; set; }

        public Guid LoanCaseLoanProductInterestReceivedChartOfAccountId { get; set; }

        public bool LoanCaseLoanProductNetOffDeductibleInvestmentBalance { get; set; }

        public bool LoanCaseLoanRegistrationChargeDeductiblesFee { get; set; }

        public int LoanCaseLoanRegistrationGracePeriod { get; set; }

        public decimal LoanCaseLoanRegistrationMinimumInterestAmount { get; set; }

        public int LoanCaseLoanRegistrationPaymentFrequencyPerYear { get; set; }

        public bool LoanCaseLoanRegistrationRebasePaymentDueDate { get; set; }

        public int LoanCaseLoanRegistrationRoundingType { get; set; }

        public int LoanCaseLoanRegistrationTermInMonths { get; set; }

        public decimal LoanCaseMonthlyPaybackAmount { get; set; }

        /// <summary>
        /// Same formatting as LoanCaseDTO.PaddedSerialNumber: SerialNumber is left-padded with '0'
        /// to seven characters, so 7 gives "0000007", and longer numbers are not cut. Before
        /// SerialNumber is set, this reads "0000000".
        /// </summary>
        public string PaddedSerialNumber
        {
            get { return string.Format("{0}", SerialNumber).PadLeft(7, '0'); }
        }

        public int Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public int SerialNumber { get; set; }

        public int LoanCaseLoanRegistrationLoanProductSection { get; set; }

        public bool LoanCaseLoanRegistrationMicrocredit { get; set; }

        public Guid? LoanCaseParentId { get; set; }
    }
}
