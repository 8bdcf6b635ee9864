/*
 * Filters for survey groups: an all-matching default, and a description search that trims and
 * lowers the text; blank text returns the default.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyGroupAgg
{
    public static class SurveyGroupSpecifications
    {
        public static Specification<SurveyGroup> DefaultSpec()
        {
            return new TrueSpecification<SurveyGroup>();
        }

        public static Specification<SurveyGroup> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<SurveyGroup>(g => g.Description.ToLower().Contains(text));
        }
    }
}
