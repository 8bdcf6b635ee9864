/*
 * Filters funeral homes: all of them, or, for non-blank text, those whose description or address
 * city contains it, compared in lower case after the text is trimmed and lowered.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.FuneralHomeAgg
{
    public static class FuneralHomeSpecifications
    {
        public static Specification<FuneralHome> DefaultSpec()
        {
            return new TrueSpecification<FuneralHome>();
        }

        public static Specification<FuneralHome> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<FuneralHome>(f => f.Description.ToLower().Contains(text) || f.Address.City.ToLower().Contains(text));
        }
    }
}
