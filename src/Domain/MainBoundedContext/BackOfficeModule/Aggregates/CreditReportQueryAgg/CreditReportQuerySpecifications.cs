/*
 * Builds filters over credit report requests. One searches by status, an inclusive created-date
 * range and optional text; the other selects successful requests created within a number of days.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReportQueryAgg
{
    public static class CreditReportQuerySpecifications
    {
        public static Specification<CreditReportQuery> FullText(int status, DateTime startDate, DateTime endDate, string text)
        {
            // The status int is narrowed to byte before capture; under default unchecked
            // arithmetic, 258 becomes 2.
            var queryStatus = (byte)status;

            Specification<CreditReportQuery> specification = new DirectSpecification<CreditReportQuery>(c => c.Status == queryStatus && c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            // Blank or null text leaves only the status and date conditions.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // With text, a request must also contain it in IdentityNumber, TransactionId or
            // CreatedBy.
            return specification & new DirectSpecification<CreditReportQuery>(c => c.IdentityNumber.Contains(text) || c.TransactionId.Contains(text) || c.CreatedBy.Contains(text));
        }

        public static Specification<CreditReportQuery> ThirdPartyNotifiableQueries(int daysCap)
        {
            var successful = (byte)CreditReferenceBureauQueryStatus.Successful;

            // The cut-off is taken from local time at call time: daysCap 30 keeps successful
            // requests from the last 30 days.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<CreditReportQuery>(c => c.Status == successful && c.CreatedDate >= cutOffDate);
        }
    }
}
