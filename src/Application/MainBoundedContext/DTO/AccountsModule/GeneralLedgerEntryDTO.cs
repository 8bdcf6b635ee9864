/*
 * Carries one general ledger entry that moves an amount between a G/L account and a contra G/L
 * account, each with an optional customer account and cost center, plus descriptions, reference,
 * value date and status. Validation has two layers: a Required attribute on PrimaryDescription,
 * and the Validate method, which checks that a branch, both accounts, a positive amount and a
 * value date were supplied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class GeneralLedgerEntryDTO : BindingModelBase, IValidatableObject
    {
        public Guid Id { get; set; }

        public Guid GeneralLedgerId { get; set; }

        public decimal GeneralLedgerTotalValue { get; set; }

        public Guid BranchId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public int ChartOfAccountAccountType { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }

        public Guid ContraChartOfAccountId { get; set; }

        public int ContraChartOfAccountAccountType { get; set; }

        public int ContraChartOfAccountAccountCode { get; set; }

        public string ContraChartOfAccountAccountName { get; set; }

        public Guid? CustomerAccountId { get; set; }

        public int CustomerAccountBranchCode { get; set; }

        public int CustomerAccountCustomerAccountTypeProductCode { get; set; }

        public Guid CustomerAccountCustomerAccountTypeTargetProductId { get; set; }

        public int CustomerAccountCustomerAccountTypeTargetProductCode { get; set; }

        public Guid? ContraCustomerAccountId { get; set; }

        public int ContraCustomerAccountBranchCode { get; set; }

        public int ContraCustomerAccountCustomerAccountTypeProductCode { get; set; }

        public Guid ContraCustomerAccountCustomerAccountTypeTargetProductId { get; set; }

        public int ContraCustomerAccountCustomerAccountTypeTargetProductCode { get; set; }

        public Guid? CostCenterId { get; set; }

        public Guid? ContraCostCenterId { get; set; }

        /// <summary>
        /// Required rejects null and, because AllowEmptyStrings is left false, empty or
        /// whitespace-only text.
        /// </summary>
        [Required(ErrorMessage = "Primary description is required.")]
        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public decimal Amount { get; set; }

        public DateTime ValueDate { get; set; }

        public int Status { get; set; }

        public string ExceptionMessage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Runs every check in turn and yields one result per failure, so an entry missing both
        /// branch and amount reports two errors at once. Each result carries no member names, so
        /// the errors attach to the object rather than a field. When run through the
        /// DataAnnotations Validator, this method is reached only after property attributes such as
        /// Required pass.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (BranchId == Guid.Empty)
                yield return new ValidationResult("Branch is required.");

            if (ChartOfAccountId == Guid.Empty)
                yield return new ValidationResult("G/L account is required.");

            if (ContraChartOfAccountId == Guid.Empty)
                yield return new ValidationResult("Contra G/L account is required.");

            // Zero and negative amounts both fail: 0 or -5 yields this message, while 0.01 passes.
            if (Amount <= 0m)
                yield return new ValidationResult("Amount must be greater than zero.");

            // A DateTime left unset defaults to DateTime.MinValue, which is how an omitted value
            // date is detected.
            if (ValueDate == DateTime.MinValue)
                yield return new ValidationResult("Value date is required.");
        }
    }
}
