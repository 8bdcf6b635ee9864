/*
 * Disposal request for an asset at a branch. It holds the reason, condition and record-status
 * codes, the price, and separate remarks, user and date for audit and for authorization.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetDisposalAgg
{
    public class AssetDisposal : Entity
    {
        public Guid AssetId { get; set; }

        public Guid BranchId { get; set; }

        public string Reason { get; set; }

        public byte Condition { get; set; }

        public byte RecordStatus { get; set; }

        public decimal DisposalPrice { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        /// <summary>
        /// AssetDisposalFactory leaves the audit and authorization fields unset, so these dates
        /// stay null until something else sets them.
        /// </summary>
        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public virtual Asset Asset { get; set; }
    }
}
