/*
 * Builds filters over bank-to-bank requests. The base filter bounds the creation date and can add
 * a lower-cased text search whose columns depend on a numeric filter. The status variants AND a
 * status condition onto that base. The queue filter selects authorized, pending requests created
 * within a window of days.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BankToBankRequestAgg
{
    public static class BankToBankRequestSpecifications
    {
        /// <summary>
        /// Requests created within the dates; the text is looked for in the document reference number (filter 1), the
        /// transaction or payment reference code (filter 2), the account number or name (filter 3), or in any of these.
        /// </summary>
        public static Specification<BankToBankRequest> BankToBankRequestWithDateRangeAndFullText(DateTime startDate, DateTime endDate, string text, int bankToBankRequestFilter)
        {
            // Both bounds are inclusive and are compared with the full CreatedDate timestamp, so
            // an endDate at midnight leaves out requests created later on that day.
            Specification<BankToBankRequest> specification = new DirectSpecification<BankToBankRequest>(r => r.CreatedDate >= startDate && r.CreatedDate <= endDate);

            // A blank or whitespace text returns only the date condition, whatever filter value is
            // passed.
            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            switch (bankToBankRequestFilter)
            {
                case 1:
                    return specification & new DirectSpecification<BankToBankRequest>(r => r.DocumentReferenceNumber.ToLower().Contains(text));
                case 2:
                    return specification & new DirectSpecification<BankToBankRequest>(r => r.TransactionReferenceCode.ToLower().Contains(text) || r.PaymentReferenceCode.ToLower().Contains(text));
                case 3:
                    return specification & new DirectSpecification<BankToBankRequest>(r => r.AccountNumber.ToLower().Contains(text) || r.AccountName.ToLower().Contains(text));
                // Any filter value other than 1, 2 or 3, including 0, searches all five columns at
                // once.
                default:
                    return specification & new DirectSpecification<BankToBankRequest>(r => r.DocumentReferenceNumber.ToLower().Contains(text) || r.TransactionReferenceCode.ToLower().Contains(text)
                        || r.PaymentReferenceCode.ToLower().Contains(text) || r.AccountNumber.ToLower().Contains(text) || r.AccountName.ToLower().Contains(text));
            }
        }

        public static Specification<BankToBankRequest> BankToBankRequestWithStatus(int status, DateTime startDate, DateTime endDate, string text, int bankToBankRequestFilter)
        {
            // The status condition is ANDed with the date and text filter, so even a blank text
            // still restricts the result by status and date.
            return new DirectSpecification<BankToBankRequest>(r => r.Status == status) & BankToBankRequestWithDateRangeAndFullText(startDate, endDate, text, bankToBankRequestFilter);
        }

        public static Specification<BankToBankRequest> BankToBankRequestWithStatusAndRecordStatus(int status, int recordStatus, DateTime startDate, DateTime endDate, string text, int bankToBankRequestFilter)
        {
            return new DirectSpecification<BankToBankRequest>(r => r.Status == status && r.RecordStatus == recordStatus) & BankToBankRequestWithDateRangeAndFullText(startDate, endDate, text, bankToBankRequestFilter);
        }

        /// <summary>
        /// Requests ready to post: matched or verified, authorized (RecordStatus Active), and created in the last daysCap days.
        /// </summary>
        public static Specification<BankToBankRequest> QueableBankToBankRequest(int daysCap)
        {
            // The cut-off is computed once from the local clock when the spec is built; for
            // example, with daysCap 7 at 10:00 on the 15th, requests created from 10:00 on the 8th
            // onward qualify.
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            // Either pending status qualifies, but only while RecordStatus is Active, so a newly
            // created request, which is still Awaiting, is not picked up.
            return new DirectSpecification<BankToBankRequest>(r => (r.Status == (byte)BankToBankRequestStatus.PendingReconciliation || r.Status == (byte)BankToBankRequestStatus.PendingVerification)
                && r.RecordStatus == (byte)RecordStatus.Active && r.CreatedDate >= cutOffDate);
        }
    }
}
