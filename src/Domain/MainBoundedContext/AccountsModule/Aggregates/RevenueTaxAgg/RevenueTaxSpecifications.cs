/*
 * Offers a filter that matches every revenue tax and a case-insensitive search on the description.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.RevenueTaxAgg
{
    public static class RevenueTaxSpecifications
    {
        public static Specification<RevenueTax> DefaultSpec()
        {
            return new TrueSpecification<RevenueTax>();
        }

        public static Specification<RevenueTax> RevenueTaxFullText(string text)
        {
            // Blank text returns DefaultSpec; otherwise " Tax " is trimmed and lowered to "tax"
            // and matched anywhere in the lowered description.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<RevenueTax>(t => t.Description.ToLower().Contains(text));
        }
    }
}
