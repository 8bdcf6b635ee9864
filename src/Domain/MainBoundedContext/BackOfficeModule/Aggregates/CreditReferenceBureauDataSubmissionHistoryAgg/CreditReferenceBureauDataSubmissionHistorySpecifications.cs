/*
 * Builds filters over submission history rows. They cover all rows, rows of one schedule, exact
 * trace number or transaction id, a date and text search with an optional schedule restriction,
 * and rows not yet sent to the third party within a day cap. The schedule-bound FullText overload
 * reuses the other two, so a change to the date or text rules applies to both.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditReferenceBureauDataSubmissionHistoryAgg
{
    public static class CreditReferenceBureauDataSubmissionHistorySpecifications
    {
        public static Specification<CreditReferenceBureauDataSubmissionHistory> DefaultSpec()
        {
            // This matches every history row, for callers that need no restriction.
            return new TrueSpecification<CreditReferenceBureauDataSubmissionHistory>();
        }

        public static Specification<CreditReferenceBureauDataSubmissionHistory> WithCreditReferenceBureauDataSubmissionId(Guid creditReferenceBureauDataSubmissionId)
        {
            return new DirectSpecification<CreditReferenceBureauDataSubmissionHistory>(c => c.CreditReferenceBureauDataSubmissionId == creditReferenceBureauDataSubmissionId);
        }

        public static Specification<CreditReferenceBureauDataSubmissionHistory> WithSystemTraceAuditNumber(string systemTraceAuditNumber)
        {
            // The match is exact equality only; a partial trace number matches nothing here,
            // unlike in FullText.
            return new DirectSpecification<CreditReferenceBureauDataSubmissionHistory>(c => c.SystemTraceAuditNumber == systemTraceAuditNumber);
        }

        public static Specification<CreditReferenceBureauDataSubmissionHistory> WithThirdPartyTransactionId(string thirdPartyTransactionId)
        {
            return new DirectSpecification<CreditReferenceBureauDataSubmissionHistory>(c => c.ThirdPartyTransactionId == thirdPartyTransactionId);
        }

        /// <summary>
        /// Both parts must hold: the row belongs to the schedule, and it passes the date and text
        /// filter.
        /// </summary>
        public static Specification<CreditReferenceBureauDataSubmissionHistory> FullText(Guid creditReferenceBureauDataSubmissionId, DateTime startDate, DateTime endDate, string text)
        {
            return WithCreditReferenceBureauDataSubmissionId(creditReferenceBureauDataSubmissionId) & FullText(startDate, endDate, text);
        }

        public static Specification<CreditReferenceBureauDataSubmissionHistory> FullText(DateTime startDate, DateTime endDate, string text)
        {
            // Both ends of the range are inclusive. With endDate at midnight, rows created later
            // that day are left out, so a caller who wants the whole day must pass a later end
            // time.
            Specification<CreditReferenceBureauDataSubmissionHistory> specification = new DirectSpecification<CreditReferenceBureauDataSubmissionHistory>(c => c.CreatedDate >= startDate && c.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // The text may appear anywhere in the trace number, transaction id or callback status;
            // Data and the responses are not searched.
            return specification & new DirectSpecification<CreditReferenceBureauDataSubmissionHistory>(c => c.SystemTraceAuditNumber.Contains(text) || c.ThirdPartyTransactionId.Contains(text) || c.CallbackStatus.Contains(text));
        }

        public static Specification<CreditReferenceBureauDataSubmissionHistory> IsThirdPartyNotNotified(int daysCap)
        {
            // The cut-off is fixed from local time when this is called: daysCap 3 keeps unsent
            // rows from the last 72 hours and ignores older unsent rows.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<CreditReferenceBureauDataSubmissionHistory>(c => !c.IsThirdPartyNotified && c.CreatedDate >= cutOffDate);
        }
    }
}
