/*
 * Carries one notification job: the record and optional customer it concerns, its alert trigger
 * and type as integer codes, its descriptions, reference, total value and value date, and the
 * media SKU and mail sender.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class NotificationJobDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RecordId { get; set; }

        /// <summary>
        /// CustomerId is nullable, so a job can exist without a customer.
        /// </summary>
        public Guid? CustomerId { get; set; }

        public int AlertTrigger { get; set; }

        public int AlertType { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public decimal TotalValue { get; set; }

        public DateTime ValueDate { get; set; }

        public string MediaSKU { get; set; }

        public string MailSender { get; set; }

        /// <summary>
        /// Status is kept as a raw byte, with ExceptionMessage beside it for any error text.
        /// </summary>
        public byte Status { get; set; }

        public string ExceptionMessage { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
