/*
 * Holds one customer account's result in a loan aging run. It carries the parent spool's cut-off
 * date and filter, the account's customer, loan case and product codes, and the balance, arrears
 * and provision figures. It is a plain property bag, and those figures are nullable, so an
 * unfilled value stays null rather than reading 0.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanAgingSpoolEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid LoanAgingSpoolId { get; set; }

        public DateTime LoanAgingSpoolCutOffDate { get; set; }

        public int LoanAgingSpoolDateFilter { get; set; }

        public Guid CustomerAccountId { get; set; }

        public Guid CustomerAccountCustomerId { get; set; }

        public Guid? CustomerAccountLoanCaseId { get; set; }

        public int CustomerAccountCustomerAccountTypeProductCode { get; set; }

        public int CustomerAccountCustomerAccountTypeTargetProductCode { get; set; }

        public Guid CustomerAccountCustomerAccountTypeTargetProductId { get; set; }

        public int CustomerAccountCustomerAccountTypeSequenceNumber { get; set; }

        public int Status { get; set; }

        public decimal? PrincipalBalance { get; set; }

        public decimal? InterestBalance { get; set; }

        public decimal? LastPayment { get; set; }

        public decimal? LastPrincipalPayment { get; set; }

        public decimal? LastInterestPayment { get; set; }

        public DateTime? LastPaymentDueDate { get; set; }

        public decimal? ExpectedBalance { get; set; }

        public decimal? DefaultedAmount { get; set; }

        public decimal? PrepaidAmount { get; set; }

        public int? DefaultTimeline { get; set; }

        public int? Classification { get; set; }

        /// <summary>
        /// ProvisionPercentage is a double and ProvisionAmount a decimal; C# has no implicit
        /// conversion between the two, so any code combining them must cast.
        /// </summary>
        public double? ProvisionPercentage { get; set; }

        public decimal? ProvisionAmount { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
