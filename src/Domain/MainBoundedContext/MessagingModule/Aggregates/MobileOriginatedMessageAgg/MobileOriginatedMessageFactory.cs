/*
 * Creates a mobile-originated message record from the four strings as received and gives it a new
 * identity; this factory sets no creation date, and nothing here checks the inputs.
 */
namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MobileOriginatedMessageAgg
{
    public static class MobileOriginatedMessageFactory
    {
        public static MobileOriginatedMessage CreateMobileOriginatedMessage(string msisdn, string body, string systemTraceAuditNumber, string shortCode)
        {
            var mobileOriginatedMessage = new MobileOriginatedMessage
            {
                MSISDN = msisdn,
                Body = body,
                SystemTraceAuditNumber = systemTraceAuditNumber,
                ShortCode = shortCode
            };

            mobileOriginatedMessage.GenerateNewIdentity();

            return mobileOriginatedMessage;
        }
    }
}
