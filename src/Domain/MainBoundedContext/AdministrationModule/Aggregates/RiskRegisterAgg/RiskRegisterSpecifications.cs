/*
 * Specifications for risk entries: match all, or a case-insensitive text search over the text
 * fields.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.RiskRegisterAgg
{
    public static class RiskRegisterSpecifications
    {
        public static Specification<RiskRegister> DefaultSpec()
        {
            return new TrueSpecification<RiskRegister>();
        }

        public static Specification<RiskRegister> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // Any one field containing the text is enough. For example, " Fraud" becomes "fraud"
            // and matches the mitigation "Review fraud alerts".
            return new DirectSpecification<RiskRegister>(r => r.Description.ToLower().Contains(text) || r.Owner.ToLower().Contains(text)
                || r.Mitigation.ToLower().Contains(text) || r.Remarks.ToLower().Contains(text));
        }
    }
}
