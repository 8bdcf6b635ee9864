/*
 * Treats two enrollment requests as equal when their SerialNumber values match, ignoring the
 * identity and every other field. Two nulls count as equal, a null and a request do not, and a
 * null hashes to 0.
 */
using System.Collections.Generic;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.EnrollmentRequestAgg
{
    public class EnrollmentRequestEqualityComparer : IEqualityComparer<EnrollmentRequest>
    {
        public bool Equals(EnrollmentRequest x, EnrollmentRequest y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.SerialNumber == y.SerialNumber;
        }

        public int GetHashCode(EnrollmentRequest obj)
        {
            return obj == null ? 0 : obj.SerialNumber.GetHashCode();
        }
    }
}
