/*
 * Specifications over training facilitators. A match-all default is also used when the search text
 * is blank. The search matches description, city, e-mail and mobile line.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.TrainingFacilitatorAgg
{
    public static class TrainingFacilitatorSpecifications
    {
        public static Specification<TrainingFacilitator> DefaultSpec()
        {
            return new TrueSpecification<TrainingFacilitator>();
        }

        public static Specification<TrainingFacilitator> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // The mobile line is compared as stored against the lowered text, while the other
            // three fields are lowered first.
            return new DirectSpecification<TrainingFacilitator>(x => x.Description.ToLower().Contains(text) || x.Address.City.ToLower().Contains(text)
                || x.Address.Email.ToLower().Contains(text) || x.Address.MobileLine.Contains(text));
        }
    }
}
