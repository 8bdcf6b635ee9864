/*
 * Entity for one recipient of a bulk message batch. It links the batch and the customer by id and
 * by navigation, and holds its own Address value.
 */
using System;
using Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchEntryAgg
{
    public class BulkMessageBatchEntry : Entity
    {
        public Guid BulkMessageBatchId { get; set; }

        public virtual BulkMessageBatch BulkMessageBatch { get; set; }

        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        /// <summary>
        /// The entry's own address. The entry search reads mobile line and e-mail from here rather
        /// than from the customer.
        /// </summary>
        public virtual Address Address { get; set; }
    }
}
