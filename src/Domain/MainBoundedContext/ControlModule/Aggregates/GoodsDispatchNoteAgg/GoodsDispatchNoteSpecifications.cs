/*
 * Builds filters for goods dispatch notes: a match-all filter, a text match on CancelledBy,
 * CancellationRemarks or CreatedBy, and a status plus inclusive creation date window optionally
 * joined with that same text match.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.GoodsDispatchNoteAgg
{
    public static class GoodsDispatchNoteSpecifications
    {
        public static Specification<GoodsDispatchNote> DefaultSpec()
        {
            return new TrueSpecification<GoodsDispatchNote>();
        }

        public static Specification<GoodsDispatchNote> GoodsDispatchNoteFullText(string text)
        {
            // Null or whitespace text yields the match-all filter rather than a text condition.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<GoodsDispatchNote>();

            return new DirectSpecification<GoodsDispatchNote>(c => c.CancelledBy.Contains(text) || c.CancellationRemarks.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<GoodsDispatchNote> GoodsDispatchNoteByTextWithDateRange(int status, string text, DateTime startDate, DateTime endDate)
        {
            // status is an int compared to the byte Status, so only 0 to 255 can match.
            Specification<GoodsDispatchNote> specification = new DirectSpecification<GoodsDispatchNote>(c => c.Status == status && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<GoodsDispatchNote>(c => c.CancelledBy.Contains(text) || c.CancellationRemarks.Contains(text) || c.CreatedBy.Contains(text));

            return specification;
        }
    }
}
