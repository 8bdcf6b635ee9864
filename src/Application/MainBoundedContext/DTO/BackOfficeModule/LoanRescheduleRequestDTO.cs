/*
 * Carries a request to reschedule a customer account's repayments into NumberOfPeriods payments of
 * PaymentPerPeriod. Audit and authorization details are kept as separate remarks, user and date
 * triples.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class LoanRescheduleRequestDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public Guid CustomerAccountCustomerId { get; set; }

        public Guid CustomerAccountCustomerAccountTypeTargetProductId { get; set; }

        /// <summary>
        /// Unlike the other ids this one is nullable, so a request can exist without a loan case.
        /// </summary>
        public Guid? CustomerAccountLoanCaseId { get; set; }

        public int NumberOfPeriods { get; set; }

        public decimal PaymentPerPeriod { get; set; }

        public string Reference { get; set; }

        public int Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        /// <summary>
        /// The audit and authorization dates stay null until those steps record them, while
        /// CreatedDate is not nullable.
        /// </summary>
        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
