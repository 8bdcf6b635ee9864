using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    /// <summary>
    /// A notification job as listed: what it reports, on whom, and how its posting went.
    /// </summary>
    public class NotificationJobDetailDTO
    {
        public Guid Id { get; set; }

        public Guid? CustomerId { get; set; }

        public int AlertType { get; set; }

        public string PrimaryDescription { get; set; }

        public string Reference { get; set; }

        public decimal TotalValue { get; set; }

        public DateTime ValueDate { get; set; }

        public byte Status { get; set; }

        public string ExceptionMessage { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
