/*
 * Carries one entry of a withdrawal settlement batch. It is flattened with values copied from its
 * batch, its withdrawal notification, that notification's customer and its settlement mode. Each
 * copied value sits under a prefixed name. The entry keeps its own Reference, Status and
 * ExceptionMessage next to the notification's status.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalSettlementBatchEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public bool EdmsEnabled { get; set; }

        public string EdmsUrl { get; set; }

        public string FormattedWithdrawalNotificationCustomerMemberNumber { get; set; }

        /// <summary>
        /// Held as an int here, while WithdrawalNotificationDTO carries the same customer type as a
        /// byte.
        /// </summary>
        public int WithdrawalNotificationCustomerMembershipClassCustomerType { get; set; }

        public string WithdrawalNotificationCustomerOriginIdentifier { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }

        public Guid WithdrawalSettlementBatchId { get; set; }

        /// <summary>
        /// Left unpadded here; WithdrawalSettlementBatchDTO is where PaddedBatchNumber is derived.
        /// </summary>
        public int WithdrawalSettlementBatchBatchNumber { get; set; }

        public int WithdrawalSettlementBatchPriority { get; set; }

        public Guid WithdrawalNotificationId { get; set; }

        public int WithdrawalNotificationSerialNumber { get; set; }

        public int WithdrawalNotificationStatus { get; set; }

        public int WithdrawalNotificationCategory { get; set; }

        public Guid WithdrawalNotificationBranchId { get; set; }

        public Guid WithdrawalNotificationCustomerId { get; set; }

        public int WithdrawalNotificationCustomerSerialNumber { get; set; }

        /// <summary>
        /// The mode id is nullable but the two mode flags below are plain bools, so an entry with
        /// no mode still carries both flags, at false unless they are set.
        /// </summary>
        public Guid? WithdrawalNotificationWithdrawalSettlementModeId { get; set; }

        public bool WithdrawalNotificationWithdrawalSettlementModeChargeUnconsolidatedBalance { get; set; }

        public bool WithdrawalNotificationWithdrawalSettlementModeSuppressNettingOff { get; set; }

        public string WithdrawalNotificationTransactionReferenceDescription { get; set; }

        public string WithdrawalNotificationRemarks { get; set; }

        public string Reference { get; set; }

        public int Status { get; set; }

        public string ExceptionMessage { get; set; }

        public string WithdrawalNotificationCategoryDescription { get; set; }

        public string PaddedWithdrawalNotificationSerialNumber
        {
            // Pads the notification serial to at least five digits: 7 gives "00007", 123456 stays
            // "123456".
            get { return string.Format("{0:D5}", WithdrawalNotificationSerialNumber); }
        }

        public string PaddedWithdrawalNotificationCustomerSerialNumber
        {
            // Same D5 padding for the customer serial: 123 gives "00123".
            get { return string.Format("{0:D5}", WithdrawalNotificationCustomerSerialNumber); }
        }
    }
}
