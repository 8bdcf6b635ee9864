/*
 * Holds one entry of an accrued-interest batch: the customer account, the yield amount for it, a
 * status byte and any exception message, linked to its batch and its account by id and navigation
 * pairs.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchEntryAgg
{
    public class AccruedInterestBatchEntry : Entity
    {
        public Guid AccruedInterestBatchId { get; set; }

        public virtual AccruedInterestBatch AccruedInterestBatch { get; set; }

        public Guid CustomerAccountId { get; set; }

        public virtual CustomerAccount CustomerAccount { get; set; }

        public decimal Yield { get; set; }

        public byte Status { get; set; }

        public string ExceptionMessage { get; set; }
    }
}
