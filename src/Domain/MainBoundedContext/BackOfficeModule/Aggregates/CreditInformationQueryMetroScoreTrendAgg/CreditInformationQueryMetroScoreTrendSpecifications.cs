/*
 * Supplies the filter returning every trend point of one credit-information query.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryMetroScoreTrendAgg
{
    public static class CreditInformationQueryMetroScoreTrendSpecifications
    {
        /// <summary>
        /// The match is exact equality on CreditInformationQueryId, so the result holds no points
        /// from any other query.
        /// </summary>
        public static Specification<CreditInformationQueryMetroScoreTrend> CreditInformationQueryMetroScoreTrend(Guid creditInformationQueryId)
        {
            return new DirectSpecification<CreditInformationQueryMetroScoreTrend>(c => c.CreditInformationQueryId == creditInformationQueryId);
        }
    }
}
