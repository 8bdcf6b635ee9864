/*
 * Builds PurchaseOrder specifications. Each text search matches the linked Supplier's Description
 * or the CreatedBy value inherited from Entity, and the filtered variants add that text test only
 * when the text has non-whitespace characters.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.PurchaseOrderAgg
{
    public static class PurchaseOrderSpecifications
    {
        public static Specification<PurchaseOrder> DefaultSpec()
        {
            return new TrueSpecification<PurchaseOrder>();
        }

        public static Specification<PurchaseOrder> PurchaseOrderFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PurchaseOrder>();

            return new DirectSpecification<PurchaseOrder>(c => c.Supplier.Description.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<PurchaseOrder> PurchaseOrderBySupplierIdWithTextAndStatuses(Guid supplierId, int recordStatus, int status, string text)
        {
            // Supplier, RecordStatus and Status must all match; the text test then narrows
            // further, even though it still searches Supplier.Description for the already fixed
            // supplier.
            Specification<PurchaseOrder> specification = new DirectSpecification<PurchaseOrder>(c => c.SupplierId == supplierId && c.RecordStatus == recordStatus && c.Status == status);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<PurchaseOrder>(c => c.Supplier.Description.Contains(text) || c.CreatedBy.Contains(text));

            return specification;
        }

        public static Specification<PurchaseOrder> PurchaseOrderByRecordStatusWithDateRange(int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            // Both CreatedDate bounds are inclusive; with endDate at midnight, orders created
            // later that same day are excluded.
            Specification<PurchaseOrder> specification = new DirectSpecification<PurchaseOrder>(c => c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<PurchaseOrder>(c => c.Supplier.Description.Contains(text) || c.CreatedBy.Contains(text));

            return specification;
        }
    }
}
