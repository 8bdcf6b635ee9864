/*
 * Searches dividend codes. Blank text matches every code; otherwise the trimmed, lowered text must
 * appear in the lowered description or code, so "Q1" matches code "q1-std".
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DividendCodeAgg
{
    public static class DividendCodeSpecifications
    {
        public static Specification<DividendCode> DividendCodeFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<DividendCode>();

            text = text.Trim().ToLower();

            return new DirectSpecification<DividendCode>(c => c.Description.ToLower().Contains(text) || c.Code.ToLower().Contains(text));
        }
    }
}
