using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchEntryAgg
{
    public static class AccruedInterestBatchEntryFactory
    {
        /// <summary>
        /// Entries are written by bulk copy, bypassing the repository, so the factory stamps the creation time.
        /// </summary>
        public static AccruedInterestBatchEntry CreateAccruedInterestBatchEntry(Guid accruedInterestBatchId, Guid customerAccountId, decimal yield)
        {
            var accruedInterestBatchEntry = new AccruedInterestBatchEntry
            {
                AccruedInterestBatchId = accruedInterestBatchId,
                CustomerAccountId = customerAccountId,
                Yield = yield,
                CreatedDate = DateTime.Now
            };

            accruedInterestBatchEntry.GenerateNewIdentity();

            return accruedInterestBatchEntry;
        }
    }
}
