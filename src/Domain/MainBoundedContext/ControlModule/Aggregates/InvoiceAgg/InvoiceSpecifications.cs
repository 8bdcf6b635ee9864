/*
 * Builds query specifications for Invoice. Both text searches test the same four fields,
 * InvoiceNumber, Remarks, FileTitle and the linked Supplier's Description, so changing one search
 * without the other makes them disagree.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceAgg
{
    public static class InvoiceSpecifications
    {
        public static Specification<Invoice> DefaultSpec()
        {
            return new TrueSpecification<Invoice>();
        }

        public static Specification<Invoice> InvoiceFullText(string text)
        {
            // Null, empty or whitespace text yields the TrueSpecification rather than a text
            // filter.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<Invoice>();

            return new DirectSpecification<Invoice>(c => c.InvoiceNumber.Contains(text) || c.Remarks.Contains(text) || c.FileTitle.Contains(text) || c.Supplier.Description.Contains(text));
        }

        public static Specification<Invoice> InvoiceByRecordStatusWithDateRange(int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            // Both CreatedDate bounds are inclusive: with endDate at midnight of a day, an invoice
            // created at 09:00 that day is left out.
            Specification<Invoice> specification = new DirectSpecification<Invoice>(c => c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<Invoice>(c => c.InvoiceNumber.Contains(text) || c.Remarks.Contains(text) || c.FileTitle.Contains(text) || c.Supplier.Description.Contains(text));

            return specification;
        }
    }
}
