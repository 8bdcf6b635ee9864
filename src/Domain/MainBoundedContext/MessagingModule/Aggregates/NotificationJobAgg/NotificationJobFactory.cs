/*
 * Builds a notification job from its alert details and gives it a new identity; Status, CustomerId
 * and ExceptionMessage are not set here, so they start at 0 and null.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.NotificationJobAgg
{
    public static class NotificationJobFactory
    {
        public static NotificationJob CreateNotificationJob(Guid recordId, int alertTrigger, int alertType, string primaryDescription, string secondaryDescription, string reference,
            decimal totalValue, DateTime valueDate, string mediaSKU, string mailSender)
        {
            var notificationJob = new NotificationJob
            {
                RecordId = recordId,
                AlertTrigger = (byte)alertTrigger,
                AlertType = (byte)alertType,
                PrimaryDescription = primaryDescription,
                SecondaryDescription = secondaryDescription,
                Reference = reference,
                TotalValue = totalValue,
                ValueDate = valueDate,
                MediaSKU = mediaSKU,
                MailSender = mailSender
            };

            notificationJob.GenerateNewIdentity();

            return notificationJob;
        }
    }
}
