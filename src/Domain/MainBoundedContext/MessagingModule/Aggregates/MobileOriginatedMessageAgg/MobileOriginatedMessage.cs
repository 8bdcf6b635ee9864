/*
 * A mobile-originated message entity: the MSISDN, the message body, the system trace audit number
 * and the short code.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MobileOriginatedMessageAgg
{
    public class MobileOriginatedMessage : Entity
    {
        public string MSISDN { get; set; }

        public string Body { get; set; }

        public string SystemTraceAuditNumber { get; set; }

        public string ShortCode { get; set; }
    }
}
