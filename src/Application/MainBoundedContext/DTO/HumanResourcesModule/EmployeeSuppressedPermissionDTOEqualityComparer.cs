using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.HumanResourcesModule
{
    /// <summary>
    /// Two suppressed permissions are the same when they suppress the same system permission type.
    /// </summary>
    public class EmployeeSuppressedPermissionDTOEqualityComparer : IEqualityComparer<EmployeeSuppressedPermissionDTO>
    {
        public bool Equals(EmployeeSuppressedPermissionDTO x, EmployeeSuppressedPermissionDTO y)
        {
            if (ReferenceEquals(x, y)) return true;

            if (x == null || y == null) return false;

            return x.SystemPermissionType == y.SystemPermissionType;
        }

        public int GetHashCode(EmployeeSuppressedPermissionDTO obj)
        {
            return obj.SystemPermissionType;
        }
    }
}
