/*
 * Builds an email alert from an optional customer id and a mail message, gives it a new identity
 * and stamps its creation time.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.EmailAlertAgg
{
    public static class EmailAlertFactory
    {
        public static EmailAlert CreateEmailAlert(Guid? customerId, MailMessage mailMessage)
        {
            var emailAlert = new EmailAlert
            {
                CustomerId = customerId,
                MailMessage = mailMessage
            };

            emailAlert.GenerateNewIdentity();

            // Set from the local clock (DateTime.Now), not UTC.
            emailAlert.CreatedDate = DateTime.Now;

            return emailAlert;
        }
    }
}
