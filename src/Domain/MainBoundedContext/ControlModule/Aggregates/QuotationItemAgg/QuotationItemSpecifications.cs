/*
 * Builds query predicates over quotation lines: a predicate with no conditions, lines of one
 * quotation, and lines of one quotation narrowed by a search text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.QuotationItemAgg
{
    public static class QuotationItemSpecifications
    {
        public static Specification<QuotationItem> DefaultSpec()
        {
            return new TrueSpecification<QuotationItem>();
        }

        public static Specification<QuotationItem> QuotationItemWithQuotationId(Guid quotationId)
        {
            return new DirectSpecification<QuotationItem>(c => c.QuotationId == quotationId);
        }

        public static Specification<QuotationItem> QuotationItemByQuotationIdWithText(Guid quotationId, string text)
        {
            // The quotation filter is always applied; the text test is ANDed onto it only when
            // there is text to search.
            Specification<QuotationItem> specification = new DirectSpecification<QuotationItem>(c => c.QuotationId == quotationId);

            // Blank or whitespace text leaves only the quotation condition; otherwise the text
            // must appear in the linked item register's Description or Code.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<QuotationItem>(c => c.ItemRegister.Description.Contains(text) || c.ItemRegister.Code.Contains(text));

            return specification;
        }
    }
}
