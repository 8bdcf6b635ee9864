using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    /// <summary>
    /// Two suppressed permissions are the same when they suppress the same system permission type.
    /// </summary>
    public class TemporaryAccessControlSuppressedPermissionDTOEqualityComparer : IEqualityComparer<TemporaryAccessControlSuppressedPermissionDTO>
    {
        public bool Equals(TemporaryAccessControlSuppressedPermissionDTO x, TemporaryAccessControlSuppressedPermissionDTO y)
        {
            if (ReferenceEquals(x, y)) return true;

            if (x == null || y == null) return false;

            return x.SystemPermissionType == y.SystemPermissionType;
        }

        public int GetHashCode(TemporaryAccessControlSuppressedPermissionDTO obj)
        {
            return obj.SystemPermissionType;
        }
    }
}
