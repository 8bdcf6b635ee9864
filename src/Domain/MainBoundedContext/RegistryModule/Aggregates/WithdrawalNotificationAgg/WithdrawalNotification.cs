/*
 * Data holder for a customer's withdrawal notice at a branch. It holds a serial number, an int
 * category, a byte status, remarks, an optional settlement mode and transaction reference,
 * batching fields and settlement fields. Each foreign-key id has a virtual navigation property
 * beside it.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.TransactionReferenceAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementModeAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalNotificationAgg
{
    public class WithdrawalNotification : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public Guid BranchId { get; set; }

        public Guid? WithdrawalSettlementModeId { get; set; }

        public virtual WithdrawalSettlementMode WithdrawalSettlementMode { get; set; }

        public int SerialNumber { get; set; }

        public int Category { get; set; }

        /// <summary>
        /// This is read-only and recomputed on every read: Category is cast to
        /// WithdrawalNotificationCategory and passed to EnumHelper.GetDescription. Nothing is
        /// stored.
        /// </summary>
        public string CategoryDescription
        {
            get { return EnumHelper.GetDescription((WithdrawalNotificationCategory)Category); }
        }

        public Guid? TransactionReferenceId { get; set; }

        public virtual TransactionReference TransactionReference { get; set; }

        public byte Status { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// IsBatched and BatchNumber are independent settable values; nothing in this class keeps
        /// them in step.
        /// </summary>
        public bool IsBatched { get; set; }

        public int BatchNumber { get; set; }

        public string BatchedBy { get; set; }

        public string SettledBy { get; set; }

        public DateTime? SettledDate { get; set; }
    }
}
