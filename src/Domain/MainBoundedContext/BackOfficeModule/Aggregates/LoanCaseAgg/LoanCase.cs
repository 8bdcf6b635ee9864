/*
 * A loan application case with customer, branch and product links, applied, appraised, approved
 * and disbursed amounts, and interest and registration terms. Its int status is what the
 * specifications match against status enums.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg
{
    public class LoanCase : Entity
    {
        /// <summary>
        /// The database assigns this value on insert, so a value set in code is not stored on
        /// insert.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int SerialNumber { get; set; }

        /// <summary>
        /// Nullable, so a case needs no parent.
        /// </summary>
        public Guid? ParentId { get; set; }

        public Guid BranchId { get; set; }

        public Guid CustomerId { get; set; }

        /// <summary>
        /// Virtual navigation backed by CustomerId; the factory sets only the id.
        /// </summary>
        public virtual Customer Customer { get; set; }

        public Guid LoanProductId { get; set; }

        public virtual LoanProduct LoanProduct { get; set; }

        public Guid? LoanDisbursementModeId { get; set; }

        public Guid? CreditTypeId { get; set; }

        public string Reference { get; set; }

        public string Remarks { get; set; }

        public string DocumentReferenceNumber { get; set; }

        /// <summary>
        /// The factory sets AmountApplied and ApprovedAmount to the same value and leaves
        /// AppraisedAmount at 0.
        /// </summary>
        public decimal AmountApplied { get; set; }

        public decimal AppraisedAmount { get; set; }

        public decimal ApprovedAmount { get; set; }

        /// <summary>
        /// Nullable, like DisbursedDate, so both can be absent.
        /// </summary>
        public decimal? DisbursedAmount { get; set; }

        public DateTime? DisbursedDate { get; set; }

        public decimal AuditTopUpAmount { get; set; }

        public decimal MonthlyPaybackAmount { get; set; }

        public double LoanInterestAnnualPercentageRate { get; set; }

        public int LoanInterestChargeMode { get; set; }

        public int LoanInterestRecoveryMode { get; set; }

        public int LoanInterestCalculationMode { get; set; }

        public int LoanRegistrationTermInMonths { get; set; }

        public int LoanRegistrationPaymentFrequencyPerYear { get; set; }

        public int LoanRegistrationGracePeriod { get; set; }

        public int LoanRegistrationRoundingType { get; set; }

        public decimal LoanRegistrationMinimumInterestAmount { get; set; }

        public int LoanRegistrationLoanProductSection { get; set; }

        public bool LoanRegistrationMicrocredit { get; set; }

        public bool LoanRegistrationChargeDeductiblesFee { get; set; }

        public bool LoanRegistrationRebasePaymentDueDate { get; set; }

        public bool LoanRegistrationPermitPartialOffsetting { get; set; }

        /// <summary>
        /// A plain int. LoanCaseSpecifications tests it for membership in arrays built from
        /// LoanCaseStatus and BackOfficeLoanCaseStatusesEnum values.
        /// </summary>
        public int Status { get; set; }
    }
}
