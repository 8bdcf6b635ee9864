/*
 * Compares customers by SerialNumber alone, not by Id, and hashes the same number. Two nulls are
 * equal, a null and a customer are not, and null hashes to 0.
 */
using System.Collections.Generic;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg
{
    public class CustomerEqualityComparer : IEqualityComparer<Customer>
    {
        public bool Equals(Customer x, Customer y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.SerialNumber == y.SerialNumber;
        }

        public int GetHashCode(Customer obj)
        {
            return obj == null ? 0 : obj.SerialNumber.GetHashCode();
        }
    }
}
