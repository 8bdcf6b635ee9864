/*
 * Treats two batch entries as equal when they point at the same withdrawal notification, whatever
 * their own Id, status or batch; null equals only null.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class WithdrawalSettlementBatchEntryDTOEqualityComparer : IEqualityComparer<WithdrawalSettlementBatchEntryDTO>
    {
        public bool Equals(WithdrawalSettlementBatchEntryDTO x, WithdrawalSettlementBatchEntryDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // Example: two entries with different Ids but the same WithdrawalNotificationId
            // compare equal, so a HashSet or Distinct using this comparer keeps one entry per
            // notification.
            return x.WithdrawalNotificationId == y.WithdrawalNotificationId;
        }

        public int GetHashCode(WithdrawalSettlementBatchEntryDTO obj)
        {
            // Hashes the same key that Equals compares, so equal entries share a hash; a null
            // entry hashes to 0.
            return obj == null ? 0 : obj.WithdrawalNotificationId.GetHashCode();
        }
    }
}
