/*
 * Builds filters over credit-information queries. One searches by status, an inclusive
 * created-date range and optional text; the other selects successful queries created within a
 * number of days.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryAgg
{
    public static class CreditInformationQuerySpecifications
    {
        public static Specification<CreditInformationQuery> FullText(int status, DateTime startDate, DateTime endDate, string text)
        {
            // The int is cast to byte outside the lambda; under default unchecked arithmetic, 257
            // becomes 1.
            var queryStatus = (byte)status;

            Specification<CreditInformationQuery> specification = new DirectSpecification<CreditInformationQuery>(c => c.Status == queryStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            // Null, empty or whitespace text leaves only the status and date filter.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // With text, a row must also contain it somewhere in IdentityNumber, TransactionId or
            // CreatedBy.
            return specification & new DirectSpecification<CreditInformationQuery>(c => c.IdentityNumber.Contains(text) || c.TransactionId.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<CreditInformationQuery> ThirdPartyNotifiableQueries(int daysCap)
        {
            var successful = (byte)CreditReferenceBureauQueryStatus.Successful;

            // The cut-off is fixed from local time when this method runs, not when the query
            // executes: daysCap 7 at noon keeps rows created since noon seven days earlier.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<CreditInformationQuery>(c => c.Status == successful && c.CreatedDate >= cutOffDate);
        }
    }
}
