/*
 * Builds query specifications over point-of-sale terminals: a match-all default, exact matches on
 * teller or unique identifier, and a case-insensitive free-text search that falls back to the
 * default when the text is blank.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PointOfSaleTerminalAgg
{
    public static class PointOfSaleTerminalSpecifications
    {
        public static Specification<PointOfSaleTerminal> DefaultSpec()
        {
            return new TrueSpecification<PointOfSaleTerminal>();
        }

        public static Specification<PointOfSaleTerminal> PointOfSaleTerminalWithTellerId(Guid tellerId)
        {
            return new DirectSpecification<PointOfSaleTerminal>(t => t.TellerId == tellerId);
        }

        public static Specification<PointOfSaleTerminal> PointOfSaleTerminalWithUniqueIdentifier(string uniqueIdentifier)
        {
            return new DirectSpecification<PointOfSaleTerminal>(t => t.UniqueIdentifier == uniqueIdentifier);
        }

        public static Specification<PointOfSaleTerminal> PointOfSaleTerminalFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // The text is trimmed and lowered once here, so the lambda compares against a
            // normalized value; for example "  ABC " becomes "abc".
            text = text.Trim().ToLower();

            // Description and unique identifier are lowered before the substring test, while
            // MSISDN is tested as stored.
            return new DirectSpecification<PointOfSaleTerminal>(t => t.Description.ToLower().Contains(text)
                || t.UniqueIdentifier.ToLower().Contains(text) || t.MSISDN.Contains(text));
        }
    }
}
