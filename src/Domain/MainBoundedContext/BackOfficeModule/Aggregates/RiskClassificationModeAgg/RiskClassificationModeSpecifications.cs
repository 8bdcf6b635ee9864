/*
 * Specifications for risk classification modes: all modes, the active ones, or those whose
 * description contains given text, with blank text falling back to all modes.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationModeAgg
{
    public static class RiskClassificationModeSpecifications
    {
        public static Specification<RiskClassificationMode> DefaultSpec()
        {
            return new TrueSpecification<RiskClassificationMode>();
        }

        public static Specification<RiskClassificationMode> CurrentRiskClassificationMode()
        {
            // Matches every mode whose IsActive is true; Activate does not deactivate other modes,
            // so this can match more than one.
            return new DirectSpecification<RiskClassificationMode>(c => c.IsActive);
        }

        public static Specification<RiskClassificationMode> RiskClassificationModeFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            return new DirectSpecification<RiskClassificationMode>(c => c.Description.Contains(text));
        }
    }
}
