/*
 * Predicates over ConsumerScoreQuery: a status-and-date-range search with optional text, and
 * recent successful queries.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.ConsumerScoreQueryAgg
{
    public static class ConsumerScoreQuerySpecifications
    {
        public static Specification<ConsumerScoreQuery> FullText(int status, DateTime startDate, DateTime endDate, string text)
        {
            // In an unchecked context, an int outside 0 to 255 wraps; for example, 257 becomes 1.
            var queryStatus = (byte)status;

            Specification<ConsumerScoreQuery> specification = new DirectSpecification<ConsumerScoreQuery>(c => c.Status == queryStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Here the text is neither trimmed nor lowered, and both date ends are inclusive.
            return specification & new DirectSpecification<ConsumerScoreQuery>(c => c.IdentityNumber.Contains(text) || c.TransactionId.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<ConsumerScoreQuery> ThirdPartyNotifiableQueries(int daysCap)
        {
            var successful = (byte)CreditReferenceBureauQueryStatus.Successful;

            // This uses the current time, not midnight, so a daysCap of 1 keeps queries from the
            // last 24 hours.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<ConsumerScoreQuery>(c => c.Status == successful && c.CreatedDate >= cutOffDate);
        }
    }
}
