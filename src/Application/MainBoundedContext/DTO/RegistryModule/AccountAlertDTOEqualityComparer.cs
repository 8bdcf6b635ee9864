/*
 * Treats two account alerts as equal when customer, type, threshold, priority and all four flags
 * match. Id, CreatedBy and CreatedDate are ignored.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.RegistryModule
{
    public class AccountAlertDTOEqualityComparer : IEqualityComparer<AccountAlertDTO>
    {
        public bool Equals(AccountAlertDTO x, AccountAlertDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            // Thresholds compare as decimals, so 100 and 100.00 are equal.
            return x.CustomerId == y.CustomerId && x.Type == y.Type && x.Threshold == y.Threshold && x.Priority == y.Priority
                && x.MaskTransactionValue == y.MaskTransactionValue && x.ReceiveTextAlert == y.ReceiveTextAlert
                && x.ReceiveEmailAlert == y.ReceiveEmailAlert && x.MaskAccountBalance == y.MaskAccountBalance;
        }

        public int GetHashCode(AccountAlertDTO obj)
        {
            // Hashes only CustomerId and Type, which equal alerts share. Alerts that differ in
            // other settings can collide but still compare unequal.
            return obj == null ? 0 : obj.CustomerId.GetHashCode() ^ obj.Type.GetHashCode();
        }
    }
}
