/*
 * Creates a transaction type for the given funeral home and chart-of-accounts id with its
 * description. It assigns a new identity and leaves the type unlocked.
 */
using System;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueTransactionTypeAgg
{
    public static class MorgueTransactionTypeFactory
    {
        public static MorgueTransactionType CreateMorgueTransactionType(Guid funeralHomeId, Guid chartOfAccountId, string description)
        {
            var morgueTransactionType = new MorgueTransactionType { FuneralHomeId = funeralHomeId, ChartOfAccountId = chartOfAccountId, Description = description };

            morgueTransactionType.GenerateNewIdentity();

            return morgueTransactionType;
        }
    }
}
