/*
 * Filters morgue services: match-all, or a case-insensitive substring search on Description that
 * falls back to match-all when the text is blank.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceAgg
{
    public static class MorgueServiceSpecifications
    {
        public static Specification<MorgueService> DefaultSpec()
        {
            return new TrueSpecification<MorgueService>();
        }

        public static Specification<MorgueService> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Trimming and lower-casing mean " WASH " finds "Body washing".
            text = text.Trim().ToLower();

            return new DirectSpecification<MorgueService>(s => s.Description.ToLower().Contains(text));
        }
    }
}
