using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.MorgueModule
{
    /// <summary>
    /// Two services of a patient are the same when they name the same service with the same multiplier.
    /// </summary>
    public class MorguePatientMorgueServiceDTOEqualityComparer : IEqualityComparer<MorguePatientMorgueServiceDTO>
    {
        public bool Equals(MorguePatientMorgueServiceDTO x, MorguePatientMorgueServiceDTO y)
        {
            if (ReferenceEquals(x, y))
                return true;

            if (x == null || y == null)
                return false;

            return x.MorgueServiceId == y.MorgueServiceId && x.Multiplier == y.Multiplier;
        }

        public int GetHashCode(MorguePatientMorgueServiceDTO obj)
        {
            return obj == null ? 0 : obj.MorgueServiceId.GetHashCode() ^ obj.Multiplier.GetHashCode();
        }
    }
}
