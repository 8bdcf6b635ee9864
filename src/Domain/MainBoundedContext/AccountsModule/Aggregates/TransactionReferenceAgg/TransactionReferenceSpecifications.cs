/*
 * Specifications for transaction references: one that matches every reference, and a
 * case-insensitive substring search over the description.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.TransactionReferenceAgg
{
    public static class TransactionReferenceSpecifications
    {
        public static Specification<TransactionReference> DefaultSpec()
        {
            return new TrueSpecification<TransactionReference>();
        }

        public static Specification<TransactionReference> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // For example, " Cash " becomes "cash" and matches the description "Petty CASH". Blank
            // text already returned the match-all specification above.
            text = text.Trim().ToLower();

            return new DirectSpecification<TransactionReference>(r => r.Description.ToLower().Contains(text));
        }
    }
}
