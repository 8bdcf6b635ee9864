using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.NotificationJobAgg
{
    public static class NotificationJobSpecifications
    {
        /// <summary>
        /// Jobs created in the date range whose descriptions or reference hold the text; notificationJobFilter is a
        /// NotificationJobStatus to keep, or 0 for every status. sqlTextSearchMode is accepted for the callers' sake:
        /// the text is matched by containment.
        /// </summary>
        public static Specification<NotificationJob> NotificationJobFullText(DateTime startDate, DateTime endDate, string text, int notificationJobFilter, int sqlTextSearchMode)
        {
            Specification<NotificationJob> specification = new DirectSpecification<NotificationJob>(j => j.CreatedDate >= startDate && j.CreatedDate <= endDate);

            if (notificationJobFilter != 0)
            {
                var status = (byte)notificationJobFilter;

                specification &= new DirectSpecification<NotificationJob>(j => j.Status == status);
            }

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            return specification & new DirectSpecification<NotificationJob>(j => j.PrimaryDescription.ToLower().Contains(text) || j.SecondaryDescription.ToLower().Contains(text) || j.Reference.ToLower().Contains(text));
        }

        /// <summary>
        /// Queued jobs created within the last daysCap days.
        /// </summary>
        public static Specification<NotificationJob> QueableNotificationJobs(int daysCap)
        {
            var since = DateTime.Today.AddDays(-daysCap);

            return new DirectSpecification<NotificationJob>(j => j.Status == (byte)NotificationJobStatus.Queued && j.CreatedDate >= since);
        }
    }
}
