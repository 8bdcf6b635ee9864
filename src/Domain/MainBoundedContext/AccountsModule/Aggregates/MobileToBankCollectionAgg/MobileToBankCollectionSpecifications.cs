/*
 * Builds query filters for mobile-to-bank collections: an exact match on Code, an exact match on
 * CustomerAccountId, and a text search whose fields depend on a filter number.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankCollectionAgg
{
    public static class MobileToBankCollectionSpecifications
    {
        public static Specification<MobileToBankCollection> MobileToBankCollectionWithCode(int code)
        {
            return new DirectSpecification<MobileToBankCollection>(c => c.Code == code);
        }

        public static Specification<MobileToBankCollection> MobileToBankCollectionWithCustomerAccountId(Guid customerAccountId)
        {
            return new DirectSpecification<MobileToBankCollection>(c => c.CustomerAccountId == customerAccountId);
        }

        /// <summary>
        /// The text is looked for in the reference (filter 1), the mobile line (filter 2), the terminal's business short code
        /// (filter 3), or in any of these and the description.
        /// </summary>
        public static Specification<MobileToBankCollection> MobileToBankCollectionFullText(string text, int mobileToBankCollectionFilter)
        {
            // Blank or whitespace-only text matches every collection, whatever filter number is
            // given.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<MobileToBankCollection>();

            // The text is trimmed and lowered once, and each field is lowered inside the
            // predicate, so matching ignores case; " Ref " becomes "ref" and matches a Reference
            // of "REF-001".
            text = text.Trim().ToLower();

            switch (mobileToBankCollectionFilter)
            {
                case 1:
                    return new DirectSpecification<MobileToBankCollection>(c => c.Reference.ToLower().Contains(text));
                case 2:
                    return new DirectSpecification<MobileToBankCollection>(c => c.Address.MobileLine.ToLower().Contains(text));
                case 3:
                    // This case reads the short code through the MobileToBankTerminal navigation,
                    // that is, from the related terminal rather than from the collection row.
                    return new DirectSpecification<MobileToBankCollection>(c => c.MobileToBankTerminal.BusinessShortCode.ToLower().Contains(text));
                // Any other filter number, including 0 or a negative, searches all four fields,
                // and one hit in any field is enough.
                default:
                    return new DirectSpecification<MobileToBankCollection>(c => c.Description.ToLower().Contains(text) || c.Reference.ToLower().Contains(text)
                        || c.Address.MobileLine.ToLower().Contains(text) || c.MobileToBankTerminal.BusinessShortCode.ToLower().Contains(text));
            }
        }
    }
}
