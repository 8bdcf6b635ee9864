/*
 * Supplies the filter that selects all entries of one credit-information query by exact match on
 * CreditInformationQueryId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryEntryAgg
{
    public static class CreditInformationQueryEntrySpecifications
    {
        /// <summary>
        /// This returns every entry of that query, or none when no entry carries the id.
        /// </summary>
        public static Specification<CreditInformationQueryEntry> CreditInformationQueryEntry(Guid creditInformationQueryId)
        {
            return new DirectSpecification<CreditInformationQueryEntry>(c => c.CreditInformationQueryId == creditInformationQueryId);
        }
    }
}
