using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    /// <summary>
    /// Treats two entries as duplicates when the entry type, the notification and both customer
    /// account ids match; amounts, remarks and status do not count.
    /// </summary>
    public class RefundBatchEntryDTOEqualityComparer : IEqualityComparer<RefundBatchEntryDTO>
    {
        public bool Equals(RefundBatchEntryDTO x, RefundBatchEntryDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // Nullable Guid comparison counts two nulls as equal.
            return x.EntryType == y.EntryType && x.RefundNotificationId == y.RefundNotificationId && x.DebitCustomerAccountId == y.DebitCustomerAccountId && x.CreditCustomerAccountId == y.CreditCustomerAccountId;
        }

        public int GetHashCode(RefundBatchEntryDTO obj)
        {
            // A null nullable Guid hashes to 0, so entries without a notification still hash by
            // their other fields.
            return obj == null ? 0 : obj.EntryType ^ obj.RefundNotificationId.GetHashCode() ^ obj.DebitCustomerAccountId.GetHashCode() ^ obj.CreditCustomerAccountId.GetHashCode();
        }
    }
}
