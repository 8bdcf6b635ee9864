/*
 * Builds filters for goods received notes around one text match over document number, remarks,
 * file title and supplier description: match-all, that match alone, that match added to a record
 * status and inclusive creation date window, and that match added to a supplier id with a given
 * record status and status.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsReceivedNoteAgg
{
    public static class GoodsReceivedNoteSpecifications
    {
        public static Specification<GoodsReceivedNote> DefaultSpec()
        {
            return new TrueSpecification<GoodsReceivedNote>();
        }

        public static Specification<GoodsReceivedNote> GoodsReceivedNoteFullText(string text)
        {
            // Null or whitespace text returns the match-all filter, so every note passes.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<GoodsReceivedNote>();

            return new DirectSpecification<GoodsReceivedNote>(c => c.DocumentNumber.Contains(text) || c.Remarks.Contains(text) || c.FileTitle.Contains(text) || c.Supplier.Description.Contains(text));
        }

        public static Specification<GoodsReceivedNote> GoodsReceivedNoteByRecordStatusWithDateRange(int recordStatus, string text, DateTime startDate, DateTime endDate)
        {
            // Both dates are inclusive; an endDate at midnight keeps notes only up to that
            // instant.
            Specification<GoodsReceivedNote> specification = new DirectSpecification<GoodsReceivedNote>(c => c.RecordStatus == recordStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<GoodsReceivedNote>(c => c.DocumentNumber.Contains(text) || c.Remarks.Contains(text) || c.FileTitle.Contains(text) || c.Supplier.Description.Contains(text));

            return specification;
        }

        public static Specification<GoodsReceivedNote> GoodsReceivedNoteBySupplierIdWithTextAndStatuses(Guid supplierId, int recordStatus, int status, string text)
        {
            Specification<GoodsReceivedNote> specification = new DirectSpecification<GoodsReceivedNote>(c => c.SupplierId == supplierId && c.RecordStatus == recordStatus && c.Status == status);

            // With no text, only the supplier, record status and status conditions apply;
            // arguments 1 and 0 keep that supplier's notes with RecordStatus 1 and Status 0.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<GoodsReceivedNote>(c => c.DocumentNumber.Contains(text) || c.Remarks.Contains(text) || c.FileTitle.Contains(text) || c.Supplier.Description.Contains(text));

            return specification;
        }
    }
}
