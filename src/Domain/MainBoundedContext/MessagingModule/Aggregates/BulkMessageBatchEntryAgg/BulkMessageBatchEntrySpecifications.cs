using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchEntryAgg
{
    public static class BulkMessageBatchEntrySpecifications
    {
        public static Specification<BulkMessageBatchEntry> BulkMessageBatchEntryWithBulkMessageBatchId(Guid bulkMessageBatchId)
        {
            return new DirectSpecification<BulkMessageBatchEntry>(e => e.BulkMessageBatchId == bulkMessageBatchId);
        }

        /// <summary>
        /// The entries of a batch whose recipient's names, mobile line or e-mail address hold the text; customerFilter is
        /// accepted for the callers' sake, as in the customer searches.
        /// </summary>
        public static Specification<BulkMessageBatchEntry> BulkMessageBatchEntryWithBulkMessageBatchId(Guid bulkMessageBatchId, string text, int customerFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return BulkMessageBatchEntryWithBulkMessageBatchId(bulkMessageBatchId);

            text = text.Trim().ToLower();

            return BulkMessageBatchEntryWithBulkMessageBatchId(bulkMessageBatchId) & new DirectSpecification<BulkMessageBatchEntry>(e =>
                e.Address.MobileLine.Contains(text) || e.Address.Email.ToLower().Contains(text) ||
                e.Customer.Individual.FirstName.ToLower().Contains(text) || e.Customer.Individual.LastName.ToLower().Contains(text) || e.Customer.NonIndividual.Description.ToLower().Contains(text));
        }
    }
}
