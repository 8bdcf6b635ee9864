/*
 * Specifications for currencies: match all, match an exact ISO number, or search text across the
 * descriptive fields.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.CurrencyAgg
{
    public static class CurrencySpecifications
    {
        public static Specification<Currency> DefaultSpec()
        {
            return new TrueSpecification<Currency>();
        }

        /// <summary>
        /// Exact match on the ISO number. For example, 840 matches any currency stored with that
        /// number.
        /// </summary>
        public static Specification<Currency> CurrencyISONumber(int isoNumber)
        {
            return new DirectSpecification<Currency>(c => c.ISONumber == isoNumber);
        }

        public static Specification<Currency> CurrencyFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // Matches when the text appears in the description, the ISO code or the symbol,
            // ignoring case. For example, "usd" matches the ISO code "USD".
            return new DirectSpecification<Currency>(c => c.Description.ToLower().Contains(text) || c.ISOCode.ToLower().Contains(text) || c.Symbol.ToLower().Contains(text));
        }
    }
}
