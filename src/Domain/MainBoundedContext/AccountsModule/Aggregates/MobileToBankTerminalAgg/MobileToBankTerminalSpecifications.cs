/*
 * Builds query filters for terminals: one that matches all, a case-insensitive text search, and an
 * exact match on the business short code.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankTerminalAgg
{
    public static class MobileToBankTerminalSpecifications
    {
        public static Specification<MobileToBankTerminal> DefaultSpec()
        {
            return new TrueSpecification<MobileToBankTerminal>();
        }

        public static Specification<MobileToBankTerminal> MobileToBankTerminalFullText(string text)
        {
            // Blank text falls back to DefaultSpec, so it matches every terminal.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // A terminal matches when its description, short code or prefix, once lowered,
            // contains the text; "  ABC" becomes "abc" before the test.
            return new DirectSpecification<MobileToBankTerminal>(t => t.Description.ToLower().Contains(text) || t.BusinessShortCode.ToLower().Contains(text) || t.BillRefNumberPrefix.ToLower().Contains(text));
        }

        public static Specification<MobileToBankTerminal> MobileToBankTerminalWithBusinessShortCode(string businessShortCode)
        {
            return new DirectSpecification<MobileToBankTerminal>(t => t.BusinessShortCode == businessShortCode);
        }
    }
}
