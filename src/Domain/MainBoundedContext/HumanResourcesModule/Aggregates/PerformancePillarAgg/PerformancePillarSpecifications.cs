/*
 * Case-insensitive search over pillar descriptions. Blank or whitespace text matches every pillar.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformancePillarAgg
{
    public static class PerformancePillarSpecifications
    {
        public static Specification<PerformancePillar> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PerformancePillar>();

            // Trimmed and lowered once, so "  Sales " finds a pillar described as "SALES targets".
            text = text.Trim().ToLower();

            return new DirectSpecification<PerformancePillar>(x => x.Description.ToLower().Contains(text));
        }
    }
}
