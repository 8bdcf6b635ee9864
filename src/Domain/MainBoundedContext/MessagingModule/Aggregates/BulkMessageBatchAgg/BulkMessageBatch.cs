/*
 * Entity for one bulk message from a branch. It holds a type, subject, body, reference and
 * priority, a byte Status, and audit and authorization remarks, names and dates.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchAgg
{
    public class BulkMessageBatch : Entity
    {
        public Guid BranchId { get; set; }

        public byte MessageType { get; set; }

        public string MessageSubject { get; set; }

        public string MessageBody { get; set; }

        public string Reference { get; set; }

        public byte Priority { get; set; }

        /// <summary>
        /// Stored as a byte, so the batch specification casts its int status down to compare with
        /// it.
        /// </summary>
        public byte Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        /// <summary>
        /// AuditedDate and AuthorizedDate are nullable and hold no value on a new batch.
        /// </summary>
        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }
    }
}
