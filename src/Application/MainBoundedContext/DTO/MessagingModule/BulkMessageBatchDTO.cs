/*
 * Carries a batch of bulk messages for a branch: message type, subject, body, reference, and
 * priority and status as byte codes. It also holds audit and authorization remarks with who did
 * each and when, plus creation details.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class BulkMessageBatchDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public byte MessageType { get; set; }

        public string MessageSubject { get; set; }

        public string MessageBody { get; set; }

        public string Reference { get; set; }

        public byte Priority { get; set; }

        public byte Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        /// <summary>
        /// AuditedDate and AuthorizedDate are nullable and stay null until set, unlike CreatedDate,
        /// which defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
