/*
 * Carries one bank event as the application shows and edits it: the bank's transaction fields,
 * balances, memo lines and dates, plus the event's processing status, any exception message and
 * its audit trail.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class PayToFosaEventDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? BranchId { get; set; }

        /// <summary>
        /// This flag is nullable, so it can be null as well as true or false; any code that tests
        /// it has to decide how null counts.
        /// </summary>
        public bool? BranchCompanyEnforceBankToBankReconciliationVerification { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public string TransactionId { get; set; }

        public DateTime TransactionDate { get; set; }

        public string TransactionType { get; set; }

        public string AcctNo { get; set; }

        public decimal Amount { get; set; }

        public decimal BookedBalance { get; set; }

        public decimal ClearedBalance { get; set; }

        public string Currency { get; set; }

        public string CustMemoLine1 { get; set; }

        public string CustMemoLine2 { get; set; }

        public string CustMemoLine3 { get; set; }

        public int EventType { get; set; }

        public decimal ExchangeRate { get; set; }

        public string Narration { get; set; }

        public string PaymentRef { get; set; }

        public DateTime PostingDate { get; set; }

        public DateTime ThirdPartyValueDate { get; set; }

        /// <summary>
        /// ValueDate can be null, unlike PostingDate and ThirdPartyValueDate; reading .Value while
        /// it is null throws InvalidOperationException.
        /// </summary>
        public DateTime? ValueDate { get; set; }

        /// <summary>
        /// PayToFosaEventQueryableDTO has no such property, so a value built from that type leaves
        /// this false unless it is set separately.
        /// </summary>
        public bool ValueDateOverridePermitted { get; set; }

        public int Status { get; set; }

        public int RecordStatus { get; set; }

        public string ExceptionMessage { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
