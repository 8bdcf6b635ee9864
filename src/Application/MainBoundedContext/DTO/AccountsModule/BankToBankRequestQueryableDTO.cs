/*
 * Matches BankToBankRequestDTO field for field except ValueDateOverridePermitted and, unlike it,
 * is not derived from BindingModelBase.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    /// <summary>
    /// A request as read from the store, with its branch's company settings, before it becomes a BankToBankRequestDTO.
    /// </summary>
    public class BankToBankRequestQueryableDTO
    {
        public Guid Id { get; set; }

        public Guid? BranchId { get; set; }

        /// <summary>
        /// Nullable, so a missing branch company setting stays distinct from false.
        /// </summary>
        public bool? BranchCompanyEnforceBankToBankReconciliationVerification { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public string TransactionReferenceCode { get; set; }

        /// <summary>
        /// Same string type as BankToBankRequestDTO.TransactionDate, so the value passes across
        /// without any date parsing.
        /// </summary>
        public string TransactionDate { get; set; }

        public decimal TotalAmount { get; set; }

        public string Currency { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public string BankCode { get; set; }

        public string BranchCode { get; set; }

        public string PaymentDate { get; set; }

        public string PaymentReferenceCode { get; set; }

        public string PaymentCode { get; set; }

        public string PaymentMode { get; set; }

        public decimal PaymentAmount { get; set; }

        public string AdditionalInfo { get; set; }

        public string AccountNumber { get; set; }

        public string AccountName { get; set; }

        public string InstitutionCode { get; set; }

        public string InstitutionName { get; set; }

        public string SystemTraceAuditNumber { get; set; }

        /// <summary>
        /// Nullable here too, so a request without a value date reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? ValueDate { get; set; }

        /// <summary>
        /// Status and RecordStatus are separate ints, matching the two fields on
        /// BankToBankRequestDTO.
        /// </summary>
        public int Status { get; set; }

        public int RecordStatus { get; set; }

        public string ExceptionMessage { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        /// <summary>
        /// Of the three audit fields, only this date needs a nullable type; AuditedBy and
        /// AuditRemarks are strings and are null by default.
        /// </summary>
        public DateTime? AuditedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
