/*
 * Selects bulk message batches created within a window and having one status. When text is given,
 * it also narrows them by the reference, subject or body.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchAgg
{
    public static class BulkMessageBatchSpecifications
    {
        public static Specification<BulkMessageBatch> BulkMessageBatchesWithDateRangeAndStatus(DateTime startDate, DateTime endDate, int status, string text)
        {
            // Cast once, outside the expression, so byte is compared with byte. In an unchecked
            // context a value above 255 wraps; for example, 257 becomes 1.
            var batchStatus = (byte)status;

            // Unlike the date searches over leave and events, these bounds keep their time. An
            // endDate at midnight excludes batches created later that same day.
            Specification<BulkMessageBatch> specification = new DirectSpecification<BulkMessageBatch>(b => b.CreatedDate >= startDate && b.CreatedDate <= endDate && b.Status == batchStatus);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Lowered once, while each field is lowered inside the expression, so the match
            // ignores case.
            text = text.Trim().ToLower();

            return specification & new DirectSpecification<BulkMessageBatch>(b => b.Reference.ToLower().Contains(text) || b.MessageSubject.ToLower().Contains(text) || b.MessageBody.ToLower().Contains(text));
        }
    }
}
