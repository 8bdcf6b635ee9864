/*
 * Entity holding one cheque truncation request against a customer account. It records the debit
 * and credit sides, each as an account string and an amount, along with the posting date, cheque
 * identifiers such as MICR and cheque number, the inputter and branch, result and unpaid codes,
 * and a one-byte status. It has no behaviour of its own, and ChequeTruncationRequestFactory fills
 * every field and generates the identity.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.ChequeTruncationRequestAgg
{
    public class ChequeTruncationRequest : Entity
    {
        public Guid CustomerAccountId { get; set; }

        public string ResultCode { get; set; }

        public string Reason { get; set; }

        public string Type { get; set; }

        public byte Status { get; set; }

        public string Currency { get; set; }

        public string RefNumber { get; set; }

        public string DRAccount { get; set; }

        public decimal DRAmount { get; set; }

        public string CRAccount { get; set; }

        public decimal CRAmount { get; set; }

        public DateTime PostingDate { get; set; }

        public string Narrative { get; set; }

        public string MICR { get; set; }

        public string ChequeNumber { get; set; }

        public string Inputter { get; set; }

        public string BranchNumber { get; set; }

        public string Comments { get; set; }

        public string Indicator { get; set; }

        public string UnpaidCode { get; set; }

        public string TransactionType { get; set; }
    }
}
