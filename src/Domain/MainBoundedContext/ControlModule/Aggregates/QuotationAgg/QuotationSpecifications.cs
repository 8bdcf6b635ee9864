/*
 * Builds Quotation specifications: a lookup that reads text as a reference number when it parses
 * as an integer, a per-supplier search that can enforce validity, and a created-date range search.
 * The text searches test DocumentNumber, Remarks and FileTitle.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.QuotationAgg
{
    public static class QuotationSpecifications
    {
        public static Specification<Quotation> DefaultSpec()
        {
            return new TrueSpecification<Quotation>();
        }

        public static Specification<Quotation> QuotationByReferenceNumber(string text)
        {
            int referenceNumber;

            // int.TryParse accepts surrounding spaces and a sign, so " 42 " finds ReferenceNumber
            // 42, while "Q-42" fails to parse and falls back to a DocumentNumber contains test.
            if (int.TryParse(text, out referenceNumber))
                return new DirectSpecification<Quotation>(c => c.ReferenceNumber == referenceNumber);

            return new DirectSpecification<Quotation>(c => c.DocumentNumber.Contains(text));
        }

        public static Specification<Quotation> QuotationBySupplierIdWithText(Guid supplierId, string text, bool enforceValidity)
        {
            Specification<Quotation> specification = new DirectSpecification<Quotation>(c => c.SupplierId == supplierId);

            if (enforceValidity)
            {
                // Read once into a local so the filter compares against a fixed date; a quotation
                // whose ExpiryDate is today at midnight still counts as valid.
                var today = DateTime.Today;

                specification &= new DirectSpecification<Quotation>(c => !c.IsLocked && c.ExpiryDate >= today);
            }

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<Quotation>(c => c.DocumentNumber.Contains(text) || c.Remarks.Contains(text) || c.FileTitle.Contains(text));

            return specification;
        }

        public static Specification<Quotation> QuotationsWithDateRange(string text, DateTime startDate, DateTime endDate)
        {
            Specification<Quotation> specification = new DirectSpecification<Quotation>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<Quotation>(c => c.DocumentNumber.Contains(text) || c.Remarks.Contains(text) || c.FileTitle.Contains(text));

            return specification;
        }
    }
}
