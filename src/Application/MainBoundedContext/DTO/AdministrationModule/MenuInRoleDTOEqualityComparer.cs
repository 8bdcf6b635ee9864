using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    /// <summary>
    /// Two menu-in-role pairings are the same when they pair the same role with the same menu.
    /// </summary>
    public class MenuInRoleDTOEqualityComparer : IEqualityComparer<MenuInRoleDTO>
    {
        public bool Equals(MenuInRoleDTO x, MenuInRoleDTO y)
        {
            if (ReferenceEquals(x, y)) return true;

            if (x == null || y == null) return false;

            return x.RoleId == y.RoleId && x.MenuId == y.MenuId;
        }

        public int GetHashCode(MenuInRoleDTO obj)
        {
            return obj.RoleId.GetHashCode() ^ obj.MenuId;
        }
    }
}
