/*
 * Carries one incoming text message: the sender's MSISDN, the body, the short code and system
 * trace audit number recorded with it, and when it was created.
 */
using System;

namespace Application.MainBoundedContext.DTO.MessagingModule
{
    public class MobileOriginatedMessageDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string MSISDN { get; set; }

        public string Body { get; set; }

        public string SystemTraceAuditNumber { get; set; }

        public string ShortCode { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
