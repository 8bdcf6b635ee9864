/*
 * Provides the one filter used to find account-history rows: those whose
 * CreditInformationQueryEntryId equals a given id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryAccountHistoryAgg
{
    public static class CreditInformationQueryEntryAccountHistorySpecifications
    {
        /// <summary>
        /// The id is captured by the lambda, so the match is exact equality and returns every row
        /// of that entry.
        /// </summary>
        public static Specification<CreditInformationQueryEntryAccountHistory> CreditInformationQueryEntryAccountHistory(Guid creditInformationQueryEntryId)
        {
            return new DirectSpecification<CreditInformationQueryEntryAccountHistory>(c => c.CreditInformationQueryEntryId == creditInformationQueryEntryId);
        }
    }
}
