/*
 * A notification job entity: the record it concerns, an optional customer, trigger, type and
 * status codes held in single bytes, two descriptions and a reference, a value with its value
 * date, a media SKU, the mail sender and an exception message.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.NotificationJobAgg
{
    public class NotificationJob : Entity
    {
        public Guid RecordId { get; set; }

        public Guid? CustomerId { get; set; }

        public byte AlertTrigger { get; set; }

        public byte AlertType { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public decimal TotalValue { get; set; }

        public DateTime ValueDate { get; set; }

        public string MediaSKU { get; set; }

        public string MailSender { get; set; }

        public byte Status { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
