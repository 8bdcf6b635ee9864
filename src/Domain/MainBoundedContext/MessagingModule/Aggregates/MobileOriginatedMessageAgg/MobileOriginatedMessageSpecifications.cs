/*
 * Filters messages by creation date, inclusive at both ends, and, for non-blank text, by a match
 * in the MSISDN, the body or the short code.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MobileOriginatedMessageAgg
{
    public static class MobileOriginatedMessageSpecifications
    {
        public static Specification<MobileOriginatedMessage> FullText(DateTime startDate, DateTime endDate, string text)
        {
            Specification<MobileOriginatedMessage> specification = new DirectSpecification<MobileOriginatedMessage>(m => m.CreatedDate >= startDate && m.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // Only the body is lowered before matching; MSISDN and short code are searched as
            // stored, so their case must match the lowered text.
            return specification & new DirectSpecification<MobileOriginatedMessage>(m => m.MSISDN.Contains(text) || m.Body.ToLower().Contains(text) || m.ShortCode.Contains(text));
        }
    }
}
