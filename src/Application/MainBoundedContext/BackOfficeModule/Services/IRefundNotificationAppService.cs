/*
 * Declares the service contract for refund notifications. It covers registering, approving,
 * auditing and invalidating a notification, searching through them, and marking or resetting their
 * settlement. Registration, approval and audit each take their own option as a plain int, and
 * every member takes a ServiceHeader last.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public interface IRefundNotificationAppService
    {
        RefundNotificationDTO AddNewRefundNotification(RefundNotificationDTO refundNotificationDTO, int refundNotificationRegistrationOption, ServiceHeader serviceHeader);
        bool ApproveRefundNotification(RefundNotificationDTO refundNotificationDTO, int refundNotificationApprovalOption, ServiceHeader serviceHeader);
        bool AuditRefundNotification(RefundNotificationDTO refundNotificationDTO, int refundNotificationAuditOption, ServiceHeader serviceHeader);
        /// <summary>
        /// Unlike registration, approval and audit, invalidation takes no option int.
        /// </summary>
        bool InvalidateRefundNotification(RefundNotificationDTO refundNotificationDTO, ServiceHeader serviceHeader);
        List<RefundNotificationDTO> FindRefundNotifications(ServiceHeader serviceHeader);
        /// <summary>
        /// The FindRefundNotifications overloads add filters step by step: paging only; then a date
        /// range, text and customer filter; then status and includeBatchStatus; then a single
        /// branch id. FindRefundNotificationsByStatus takes a list of branch ids instead.
        /// </summary>
        PageCollectionInfo<RefundNotificationDTO> FindRefundNotifications(int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<RefundNotificationDTO> FindRefundNotifications(DateTime startDate, DateTime endDate, string text, int customerFilter,
            int pageIndex, int pageSize, ServiceHeader serviceHeader);
        PageCollectionInfo<RefundNotificationDTO> FindRefundNotifications(DateTime startDate, DateTime endDate, int status, string text, int customerFilter,
            int pageIndex, int pageSize, bool includeBatchStatus, ServiceHeader serviceHeader);
        PageCollectionInfo<RefundNotificationDTO> FindRefundNotifications(System.Guid branchId, DateTime startDate, DateTime endDate, int status, string text, int customerFilter,
            int pageIndex, int pageSize, bool includeBatchStatus, ServiceHeader serviceHeader);
        PageCollectionInfo<RefundNotificationDTO> FindRefundNotificationsByStatus(List<System.Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int customerFilter,
            int pageIndex, int pageSize, bool includeBatchStatus, ServiceHeader serviceHeader);

        RefundNotificationDTO FindRefundNotification(Guid refundNotificationId, ServiceHeader serviceHeader);
        /// <summary>
        /// Settlement is marked from a RefundBatchEntryDTO rather than a notification DTO, which
        /// ties notifications to refund batch entries. The reset below takes only the notification
        /// id.
        /// </summary>
        bool MarkRefundNotificationSettled(RefundBatchEntryDTO refundBatchEntryDTO, ServiceHeader serviceHeader);
        bool ResetRefundNotificationSettlement(System.Guid refundNotificationId, ServiceHeader serviceHeader);
    }


}
