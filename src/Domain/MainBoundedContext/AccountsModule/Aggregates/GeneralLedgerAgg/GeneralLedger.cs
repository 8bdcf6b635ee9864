/*
 * Header of a general ledger batch for a branch and posting period, with a ledger number, total
 * value, byte status and separate audit and authorization trails. GeneralLedgerEntry rows point to
 * it through GeneralLedgerId.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.GeneralLedgerAgg
{
    public class GeneralLedger : Entity
    {
        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public int LedgerNumber { get; set; }

        public decimal TotalValue { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
