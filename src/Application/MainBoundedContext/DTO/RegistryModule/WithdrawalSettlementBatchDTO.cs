/*
 * Carries a withdrawal settlement batch for a branch. Its category, priority and status are plain
 * ints. Audit and authorization each keep their own remarks, user and a nullable date.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalSettlementBatchDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BranchId { get; set; }

        public int BatchNumber { get; set; }

        public string PaddedBatchNumber
        {
            // D5 pads to at least five digits and never truncates: BatchNumber 42 gives "00042",
            // 123456 stays "123456", and -42 gives "-00042".
            get { return string.Format("{0:D5}", BatchNumber); }
        }

        public int Category { get; set; }

        public string Reference { get; set; }

        public int Priority { get; set; }

        public int Status { get; set; }

        public string AuditRemarks { get; set; }

        public string AuditedBy { get; set; }

        public DateTime? AuditedDate { get; set; }

        public string AuthorizationRemarks { get; set; }

        public string AuthorizedBy { get; set; }

        public DateTime? AuthorizedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
