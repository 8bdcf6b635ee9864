/*
 * Holds an emolument batch: its type, branch, posting period and chart of account, reference,
 * priority and status, plus audit and authorization details.
 */
using System;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchAgg
{
    public class EmolumentBatch : Entity
    {
        public Guid EmolumentTypeId { get; set; }

        public virtual EmolumentType EmolumentType { get; set; }

        public Guid BranchId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Reference { get; set; }

        public byte Priority { get; set; }

        public byte Status { get; set; }

        /// <summary>
        /// Audit and authorization each carry their own remarks, user name and nullable date; the
        /// factory sets none of them, so a new batch has all six null.
        /// </summary>
        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
