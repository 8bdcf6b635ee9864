/*
 * Builds filters over identity verification queries: a status and date search with optional text,
 * recent successful queries, and an exact transaction id lookup.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.IdentityVerificationQueryAgg
{
    public static class IdentityVerificationQuerySpecifications
    {
        public static Specification<IdentityVerificationQuery> FullText(int status, DateTime startDate, DateTime endDate, string text)
        {
            // Cast to byte to match the byte Status property. In the default unchecked context 300
            // becomes 44.
            var queryStatus = (byte)status;

            Specification<IdentityVerificationQuery> specification = new DirectSpecification<IdentityVerificationQuery>(c => c.Status == queryStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Non-blank text adds a requirement that IdentityNumber, TransactionId or CreatedBy
            // contain it.
            return specification & new DirectSpecification<IdentityVerificationQuery>(c => c.IdentityNumber.Contains(text) || c.TransactionId.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<IdentityVerificationQuery> ThirdPartyNotifiableQueries(int daysCap)
        {
            var successful = (byte)CreditReferenceBureauQueryStatus.Successful;

            // Computed at build time. A daysCap of 30 keeps successful rows created at or after
            // thirty days before the spec was made.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<IdentityVerificationQuery>(c => c.Status == successful && c.CreatedDate >= cutOffDate);
        }

        public static Specification<IdentityVerificationQuery> TransactionId(string transactionId)
        {
            return new DirectSpecification<IdentityVerificationQuery>(c => c.TransactionId == transactionId);
        }
    }
}
