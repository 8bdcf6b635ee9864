/*
 * Specifications for numbering series: match all, or a case-insensitive text search.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.NumberingSeriesAgg
{
    public static class NumberingSeriesSpecifications
    {
        public static Specification<NumberingSeries> DefaultSpec()
        {
            return new TrueSpecification<NumberingSeries>();
        }

        public static Specification<NumberingSeries> NumberingSeriesFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // Matches when the text appears in the description, the prefix or the suffix. For
            // example, "inv" matches the prefix "INV-".
            return new DirectSpecification<NumberingSeries>(s => s.Description.ToLower().Contains(text) || s.Prefix.ToLower().Contains(text) || s.Suffix.ToLower().Contains(text));
        }
    }
}
