/*
 * Builds predicates over channel configurations: by type, or by a case-insensitive description
 * search.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AlternateChannelConfigurationAgg
{
    public static class AlternateChannelConfigurationSpecifications
    {
        public static Specification<AlternateChannelConfiguration> AlternateChannelConfiguration(short type)
        {
            return new DirectSpecification<AlternateChannelConfiguration>(c => c.Type == type);
        }

        public static Specification<AlternateChannelConfiguration> AlternateChannelConfigurationFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<AlternateChannelConfiguration>();

            // The text is trimmed and lowered once and Description is lowered inside the
            // predicate, so case is ignored: "  Card " becomes "card" and matches "Card payments".
            text = text.Trim().ToLower();

            return new DirectSpecification<AlternateChannelConfiguration>(c => c.Description.ToLower().Contains(text));
        }
    }
}
