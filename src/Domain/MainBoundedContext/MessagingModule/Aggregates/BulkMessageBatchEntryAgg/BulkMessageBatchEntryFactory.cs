/*
 * Creates a BulkMessageBatchEntry for a batch, a customer and an address, calls
 * GenerateNewIdentity, then stamps CreatedDate before returning it.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchEntryAgg
{
    public static class BulkMessageBatchEntryFactory
    {
        public static BulkMessageBatchEntry CreateBulkMessageBatchEntry(Guid bulkMessageBatchId, Guid customerId, Address address)
        {
            var bulkMessageBatchEntry = new BulkMessageBatchEntry
            {
                BulkMessageBatchId = bulkMessageBatchId,
                CustomerId = customerId,
                Address = address
            };

            bulkMessageBatchEntry.GenerateNewIdentity();

            // Set after GenerateNewIdentity, from local clock time through DateTime.Now. The other
            // factories here do not set CreatedDate.
            bulkMessageBatchEntry.CreatedDate = DateTime.Now;

            return bulkMessageBatchEntry;
        }
    }
}
