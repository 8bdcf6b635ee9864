/*
 * Carries one logged direct debit instruction for a customer account: amount, collection type and
 * frequency, start, end, due and entry dates, originator and payer bank details, references,
 * cancellation details, status and linked account details.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class DirectDebitRequestLogDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid CustomerAccountId { get; set; }

        public decimal Amount { get; set; }

        public string CancelledBy { get; set; }

        public string CollectionType { get; set; }

        /// <summary>
        /// DateCancelled is the only nullable date here; IsCancelled, CancelledBy and
        /// ReasonCancelled are set independently, so this class does not make them agree.
        /// </summary>
        public DateTime? DateCancelled { get; set; }

        public DateTime DateOfEntry { get; set; }

        /// <summary>
        /// DueDate, EndDate and StartDate are non-nullable and read DateTime.MinValue if never set;
        /// nothing here checks that StartDate comes before EndDate.
        /// </summary>
        public DateTime DueDate { get; set; }

        public DateTime EndDate { get; set; }

        public string Frequency { get; set; }

        public string Inputter { get; set; }

        public bool IsCancelled { get; set; }

        public string TransactionId { get; set; }

        public string OriginatorBankCode { get; set; }

        public string OriginatorBranchCode { get; set; }

        public string OriginatorAccount { get; set; }

        public string OriginatorCode { get; set; }

        public string PayerName { get; set; }

        public string PayerBankCode { get; set; }

        public string PayerBranchCode { get; set; }

        public string PayerAccountNo { get; set; }

        public string PayerMobileNumber { get; set; }

        public string Reference { get; set; }

        public string VerifiedBy { get; set; }

        public string Policy1 { get; set; }

        public string Policy2 { get; set; }

        public string ReasonCancelled { get; set; }

        public DateTime StartDate { get; set; }

        public byte Status { get; set; }

        public string LoanRef { get; set; }

        public string MISAccountNumber { get; set; }

        public string MISAccountDetails { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
