/*
 * Selects the score rows of one credit-information query by exact CreditInformationQueryId match.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryMonthlyScoreAgg
{
    public static class CreditInformationQueryMonthlyScoreSpecifications
    {
        /// <summary>
        /// The id is captured by the lambda, so the filter returns all scores of that query and
        /// nothing else.
        /// </summary>
        public static Specification<CreditInformationQueryMonthlyScore> CreditInformationQueryMonthlyScore(Guid creditInformationQueryId)
        {
            return new DirectSpecification<CreditInformationQueryMonthlyScore>(c => c.CreditInformationQueryId == creditInformationQueryId);
        }
    }
}
