using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    /// <summary>
    /// Two temporary access control roles are the same when they grant the same role.
    /// </summary>
    public class TemporaryAccessControlRoleDTOEqualityComparer : IEqualityComparer<TemporaryAccessControlRoleDTO>
    {
        public bool Equals(TemporaryAccessControlRoleDTO x, TemporaryAccessControlRoleDTO y)
        {
            if (ReferenceEquals(x, y)) return true;

            if (x == null || y == null) return false;

            return x.RoleId == y.RoleId;
        }

        public int GetHashCode(TemporaryAccessControlRoleDTO obj)
        {
            return obj.RoleId.GetHashCode();
        }
    }
}
