/*
 * A flat row for one batch entry holding only ids, reference, a byte status and the creation
 * stamp; unlike the other batch DTOs, it does not derive from BindingModelBase.
 */
using System;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalSettlementBatchEntryBulkCopyDTO
    {
        public Guid Id { get; set; }

        public Guid WithdrawalSettlementBatchId { get; set; }

        public Guid WithdrawalNotificationId { get; set; }

        public string Reference { get; set; }

        public byte Status { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
