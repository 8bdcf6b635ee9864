/*
 * Data holder for a batch of withdrawal settlements at a branch. It holds a batch number, an int
 * category, a reference, a byte priority and status, and separate audit and authorization remarks,
 * users and optional dates.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchAgg
{
    public class WithdrawalSettlementBatch : Entity
    {
        public Guid BranchId { get; set; }

        public int BatchNumber { get; set; }

        public int Category { get; set; }

        public string Reference { get; set; }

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
