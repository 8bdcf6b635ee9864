/*
 * Creates a BulkMessageBatch from branch, message and priority values and calls
 * GenerateNewIdentity. Status and the audit and authorization fields are left unset, so Status
 * starts at 0.
 */
using System;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchAgg
{
    public static class BulkMessageBatchFactory
    {
        public static BulkMessageBatch CreateBulkMessageBatch(Guid branchId, byte messageType, string messageSubject, string messageBody, string reference, byte priority)
        {
            var bulkMessageBatch = new BulkMessageBatch
            {
                BranchId = branchId,
                MessageType = messageType,
                MessageSubject = messageSubject,
                MessageBody = messageBody,
                Reference = reference,
                Priority = priority
            };

            // Runs after every property in the initializer is set.
            bulkMessageBatch.GenerateNewIdentity();

            return bulkMessageBatch;
        }
    }
}
