/*
 * Filters for message groups: an all-matching default, and a case-insensitive description search
 * that falls back to the default when the text is blank.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.MessageGroupAgg
{
    public static class MessageGroupSpecifications
    {
        public static Specification<MessageGroup> DefaultSpec()
        {
            return new TrueSpecification<MessageGroup>();
        }

        public static Specification<MessageGroup> MessageGroupFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Lowered once so it meets the lowered description; "  Staff " becomes "staff".
            text = text.Trim().ToLower();

            return new DirectSpecification<MessageGroup>(g => g.Description.ToLower().Contains(text));
        }
    }
}
