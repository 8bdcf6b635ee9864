/*
 * Filters for cost distribution rules: a match-all default, and a case-insensitive substring
 * search on Description.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CostDistributionRuleAgg
{
    public static class CostDistributionRuleSpecifications
    {
        public static Specification<CostDistributionRule> DefaultSpec()
        {
            return new TrueSpecification<CostDistributionRule>();
        }

        public static Specification<CostDistributionRule> CostDistributionRuleFullText(string text)
        {
            // Null, empty or blank text falls back to match-all.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // The text is trimmed and lowered once, and the description is lowered inside the
            // expression. For example, "Rent " becomes "rent" and matches "Office RENT".
            text = text.Trim().ToLower();

            return new DirectSpecification<CostDistributionRule>(r => r.Description.ToLower().Contains(text));
        }
    }
}
