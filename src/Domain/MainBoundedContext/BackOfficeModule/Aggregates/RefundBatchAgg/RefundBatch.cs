/*
 * Describes a refund batch for a branch and posting period: reference, month, optional value date,
 * priority and status. It also holds audit and authorization review fields, each with remarks,
 * reviewer and date.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.PostingPeriodAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchAgg
{
    public class RefundBatch : Entity
    {
        /// <summary>
        /// The database assigns this on insert and the factory never sets it. The batch search
        /// matches numeric text against it.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int BatchNumber { get; set; }

        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public virtual PostingPeriod PostingPeriod { get; set; }

        public string Reference { get; set; }

        public int Month { get; set; }

        public DateTime? ValueDate { get; set; }

        public byte Priority { get; set; }

        public byte Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
