/*
 * Declares a synchronous contract for notification jobs: adding one, finding one by id, searching
 * them, listing jobs that can be queued, and posting or unposting a job by its id. Each call takes
 * a ServiceHeader last.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.MessagingModule;
using Infrastructure.Crosscutting.Framework.Utils;
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    public interface INotificationJobAppService
    {
        NotificationJobDTO AddNewNotificationJob(NotificationJobDTO notificationJobDTO, ServiceHeader serviceHeader);
        NotificationJobDTO FindNotificationJob(Guid notificationJobId, ServiceHeader serviceHeader);
        /// <summary>
        /// Results are NotificationJobDetailDTO rather than NotificationJobDTO, and the int filter
        /// narrows the search along with the date range and text.
        /// </summary>
        PageCollectionInfo<NotificationJobDetailDTO> FindNotificationJobs(DateTime startDate, DateTime endDate, string text, int notificationJobFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader);
        /// <summary>
        /// Takes a page size and a day cap but no pageIndex, unlike FindNotificationJobs.
        /// </summary>
        PageCollectionInfo<NotificationJobDTO> FindQueableNotificationJobs(int pageSize, int daysCap, ServiceHeader serviceHeader);
        /// <summary>
        /// Posting takes the job id and a list of AccountAlertCollectionInfo, while
        /// UnPostNotificationJob takes only the id. Both return a bool.
        /// </summary>
        bool PostNotificationJob(Guid notificationJobId, List<AccountAlertCollectionInfo> accountAlertCollectionInfoList, ServiceHeader serviceHeader);
        bool UnPostNotificationJob(Guid notificationJobId, ServiceHeader serviceHeader);
    }
}
