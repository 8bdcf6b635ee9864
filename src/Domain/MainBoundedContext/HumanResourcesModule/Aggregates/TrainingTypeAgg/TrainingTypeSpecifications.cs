/*
 * Case-insensitive search over training type descriptions. Blank text yields the match-all
 * specification.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TrainingTypeAgg
{
    public static class TrainingTypeSpecifications
    {
        public static Specification<TrainingType> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<TrainingType>();

            // Trimmed and lowered once before the lambda captures it.
            text = text.Trim().ToLower();

            return new DirectSpecification<TrainingType>(x => x.Description.ToLower().Contains(text));
        }
    }
}
