/*
 * Filters emolument types: DefaultSpec matches everything, and the full-text search trims and
 * lowercases the text and looks for it in the lowercased description, falling back to DefaultSpec
 * when the text is null or whitespace.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeAgg
{
    public static class EmolumentTypeSpecifications
    {
        public static Specification<EmolumentType> DefaultSpec()
        {
            return new TrueSpecification<EmolumentType>();
        }

        public static Specification<EmolumentType> EmolumentTypeFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<EmolumentType>(t => t.Description.ToLower().Contains(text));
        }
    }
}
