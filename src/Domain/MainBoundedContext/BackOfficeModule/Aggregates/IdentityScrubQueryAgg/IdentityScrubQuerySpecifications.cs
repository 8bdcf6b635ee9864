/*
 * Builds filters over identity scrub queries. It covers a search by status, an inclusive creation
 * window and optional text, plus recent successful queries and a lookup by transaction id.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.IdentityScrubQueryAgg
{
    public static class IdentityScrubQuerySpecifications
    {
        public static Specification<IdentityScrubQuery> FullText(int status, DateTime startDate, DateTime endDate, string text)
        {
            var queryStatus = (byte)status;

            Specification<IdentityScrubQuery> specification = new DirectSpecification<IdentityScrubQuery>(c => c.Status == queryStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            // Blank text returns only the status and date filter. Both date bounds are inclusive
            // and compare full timestamps.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            return specification & new DirectSpecification<IdentityScrubQuery>(c => c.IdentityNumber.Contains(text) || c.TransactionId.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<IdentityScrubQuery> ThirdPartyNotifiableQueries(int daysCap)
        {
            var successful = (byte)CreditReferenceBureauQueryStatus.Successful;

            // Captured when the spec is built, so reusing the spec later keeps the old cutoff. A
            // negative daysCap moves the cutoff into the future.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<IdentityScrubQuery>(c => c.Status == successful && c.CreatedDate >= cutOffDate);
        }

        public static Specification<IdentityScrubQuery> TransactionId(string transactionId)
        {
            return new DirectSpecification<IdentityScrubQuery>(c => c.TransactionId == transactionId);
        }
    }
}
