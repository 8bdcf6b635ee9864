/*
 * Builds a text alert for an optional customer, gives it a new identity and stamps CreatedDate
 * with local time; BranchId and MessageCategory keep their defaults.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg
{
    public static class TextAlertFactory
    {
        public static TextAlert CreateTextAlert(Guid? customerId, TextMessage textMessage)
        {
            var textAlert = new TextAlert { CustomerId = customerId, TextMessage = textMessage };

            textAlert.GenerateNewIdentity();

            textAlert.CreatedDate = DateTime.Now;

            return textAlert;
        }
    }
}
