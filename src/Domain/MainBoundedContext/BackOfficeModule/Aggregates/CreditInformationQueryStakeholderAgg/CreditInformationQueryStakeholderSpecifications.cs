/*
 * Selects the stakeholder rows of one credit-information query by exact CreditInformationQueryId
 * match.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryStakeholderAgg
{
    public static class CreditInformationQueryStakeholderSpecifications
    {
        /// <summary>
        /// The id is captured in the lambda, so every stakeholder of that query is returned and no
        /// others.
        /// </summary>
        public static Specification<CreditInformationQueryStakeholder> CreditInformationQueryStakeholder(Guid creditInformationQueryId)
        {
            return new DirectSpecification<CreditInformationQueryStakeholder>(c => c.CreditInformationQueryId == creditInformationQueryId);
        }
    }
}
