/*
 * Filters transaction types: match-all, or a case-insensitive search that also looks at the owning
 * funeral home's description, so searching for a home's name lists its types.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTransactionTypeAgg
{
    public static class MorgueTransactionTypeSpecifications
    {
        public static Specification<MorgueTransactionType> DefaultSpec()
        {
            return new TrueSpecification<MorgueTransactionType>();
        }

        public static Specification<MorgueTransactionType> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // A type matches when either its own description or its funeral home's description
            // contains the text.
            return new DirectSpecification<MorgueTransactionType>(t => t.Description.ToLower().Contains(text) || t.FuneralHome.Description.ToLower().Contains(text));
        }
    }
}
