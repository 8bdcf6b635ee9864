using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.VehicleFleetModule
{
    /// <summary>
    /// Two vehicle products are the same when they are the same record with the same product, account,
    /// contribution, remarks and lock state, so a changed record counts as a new one.
    /// </summary>
    public class VehicleProductDTOEqualityComparer : IEqualityComparer<VehicleProductDTO>
    {
        public bool Equals(VehicleProductDTO x, VehicleProductDTO y)
        {
            if (ReferenceEquals(x, y)) return true;

            if (x == null || y == null) return false;

            return x.Id == y.Id && x.VehicleFleetProductId == y.VehicleFleetProductId && x.CustomerAccountId == y.CustomerAccountId
                && x.Contribution == y.Contribution && x.Remarks == y.Remarks && x.IsLocked == y.IsLocked;
        }

        public int GetHashCode(VehicleProductDTO obj)
        {
            return obj.Id.GetHashCode() ^ obj.VehicleFleetProductId.GetHashCode();
        }
    }
}
