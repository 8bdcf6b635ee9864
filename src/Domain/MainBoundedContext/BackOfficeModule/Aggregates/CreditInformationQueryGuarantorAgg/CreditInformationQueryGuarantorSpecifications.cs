/*
 * Selects the guarantor rows of one credit-information query by exact CreditInformationQueryId
 * match.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryGuarantorAgg
{
    public static class CreditInformationQueryGuarantorSpecifications
    {
        /// <summary>
        /// The id is captured by the lambda, so each call yields an independent filter for that
        /// query only.
        /// </summary>
        public static Specification<CreditInformationQueryGuarantor> CreditInformationQueryGuarantor(Guid creditInformationQueryId)
        {
            return new DirectSpecification<CreditInformationQueryGuarantor>(c => c.CreditInformationQueryId == creditInformationQueryId);
        }
    }
}
