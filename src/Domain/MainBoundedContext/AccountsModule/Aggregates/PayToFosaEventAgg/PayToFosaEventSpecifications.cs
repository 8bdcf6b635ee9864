/*
 * Builds query filters for PayToFosaEvent: a created-date range with an optional text search, two
 * overloads that add exact Status tests or Status and RecordStatus tests, and the filter for
 * events ready to post. The status overloads reuse the date-and-text filter and join their own
 * test to it with &.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.PayToFosaEventAgg
{
    public static class PayToFosaEventSpecifications
    {
        /// <summary>
        /// Events created within the dates whose payment reference, transaction id, account number or narration holds the text.
        /// </summary>
        public static Specification<PayToFosaEvent> PayToFosaEventWithDateAndFilter(DateTime startDate, DateTime endDate, string text)
        {
            // Both bounds are inclusive and compare the full CreatedDate with its time, so an
            // endDate at midnight on the 5th leaves out events created later that day.
            Specification<PayToFosaEvent> specification = new DirectSpecification<PayToFosaEvent>(e => e.CreatedDate >= startDate && e.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            // Text is trimmed and lowered, and each of the four fields is lowered in the
            // predicate, so an event matches when any one field contains the text regardless of
            // case.
            text = text.Trim().ToLower();

            return specification & new DirectSpecification<PayToFosaEvent>(e => e.PaymentRef.ToLower().Contains(text) || e.TransactionId.ToLower().Contains(text)
                || e.AcctNo.ToLower().Contains(text) || e.Narration.ToLower().Contains(text));
        }

        public static Specification<PayToFosaEvent> PayToFosaEventWithDateAndFilter(int status, DateTime startDate, DateTime endDate, string text)
        {
            return new DirectSpecification<PayToFosaEvent>(e => e.Status == status) & PayToFosaEventWithDateAndFilter(startDate, endDate, text);
        }

        public static Specification<PayToFosaEvent> PayToFosaEventWithDateAndFilter(int status, int recordStatus, DateTime startDate, DateTime endDate, string text)
        {
            return new DirectSpecification<PayToFosaEvent>(e => e.Status == status && e.RecordStatus == recordStatus) & PayToFosaEventWithDateAndFilter(startDate, endDate, text);
        }

        /// <summary>
        /// Events ready to post: reconciled, verified or authorized, and created in the last daysCap days.
        /// </summary>
        public static Specification<PayToFosaEvent> QueablePayToFosaEvent(int daysCap)
        {
            // The cut-off is fixed from local DateTime.Now when the filter is built; with daysCap
            // 7 built at noon on the 10th, events created from noon on the 3rd qualify.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<PayToFosaEvent>(e => e.Status == (byte)PayToFosaEventStatus.Reconciled
                && (e.RecordStatus == (byte)PayToFosaEventRecordStatus.Verified || e.RecordStatus == (byte)PayToFosaEventRecordStatus.Authorized) && e.CreatedDate >= cutOffDate);
        }
    }
}
