using System.Collections.Generic;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientAgg
{
    /// <summary>
    /// Two patient records are the same patient when they carry the same serial number.
    /// </summary>
    public class MorguePatientEqualityComparer : IEqualityComparer<MorguePatient>
    {
        public bool Equals(MorguePatient x, MorguePatient y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.SerialNumber == y.SerialNumber;
        }

        public int GetHashCode(MorguePatient obj)
        {
            return obj == null ? 0 : obj.SerialNumber.GetHashCode();
        }
    }
}
