/*
 * Holds one accrued interest entry as flat values (batch Id, customer account Id, yield and a byte
 * status) with, unlike the batch DTO, no base class.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class AccruedInterestBatchEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid AccruedInterestBatchId { get; set; }

        public Guid CustomerAccountId { get; set; }

        public decimal Yield { get; set; }

        public byte Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
