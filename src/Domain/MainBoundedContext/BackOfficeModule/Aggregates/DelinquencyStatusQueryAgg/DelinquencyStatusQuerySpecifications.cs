/*
 * Builds filters over delinquency status queries. One searches by status, creation window and
 * optional text; the other selects recent successful queries.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.DelinquencyStatusQueryAgg
{
    public static class DelinquencyStatusQuerySpecifications
    {
        public static Specification<DelinquencyStatusQuery> FullText(int status, DateTime startDate, DateTime endDate, string text)
        {
            // In the default unchecked context the cast truncates, so 256 becomes 0.
            var queryStatus = (byte)status;

            Specification<DelinquencyStatusQuery> specification = new DirectSpecification<DelinquencyStatusQuery>(c => c.Status == queryStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Non-blank text also requires IdentityNumber, TransactionId or CreatedBy to contain
            // it.
            return specification & new DirectSpecification<DelinquencyStatusQuery>(c => c.IdentityNumber.Contains(text) || c.TransactionId.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<DelinquencyStatusQuery> ThirdPartyNotifiableQueries(int daysCap)
        {
            var successful = (byte)CreditReferenceBureauQueryStatus.Successful;

            // Fixed when the spec is built. A daysCap of 7 keeps rows created at or after seven
            // days before that moment.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<DelinquencyStatusQuery>(c => c.Status == successful && c.CreatedDate >= cutOffDate);
        }
    }
}
