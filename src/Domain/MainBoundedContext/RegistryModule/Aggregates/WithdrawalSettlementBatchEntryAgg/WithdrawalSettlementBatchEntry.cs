/*
 * Data holder placing one withdrawal notification into one settlement batch. It has an id and a
 * navigation property for each, plus a reference, a byte status and an exception message.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalNotificationAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchEntryAgg
{
    public class WithdrawalSettlementBatchEntry : Entity
    {
        public Guid WithdrawalSettlementBatchId { get; set; }

        public virtual WithdrawalSettlementBatch WithdrawalSettlementBatch { get; set; }

        public Guid WithdrawalNotificationId { get; set; }

        public virtual WithdrawalNotification WithdrawalNotification { get; set; }

        public string Reference { get; set; }

        public byte Status { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
