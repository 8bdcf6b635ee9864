/*
 * Specifications for finding role-to-menu links by menu, by role, or by both.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.MenuInRoleAgg
{
    public static class MenuInRoleSpecifications
    {
        public static Specification<MenuInRole> MenuInRoleWithMenu(int menuId)
        {
            return new DirectSpecification<MenuInRole>(m => m.MenuId == menuId);
        }

        public static Specification<MenuInRole> MenuInRoleWithRole(Guid roleId)
        {
            return new DirectSpecification<MenuInRole>(m => m.RoleId == roleId);
        }

        public static Specification<MenuInRole> MenuInRoleWithRoleAndMenu(Guid roleId, int menuId)
        {
            // Built by and-ing the two single-field specifications, so it matches only links for
            // that exact role and menu pair.
            return MenuInRoleWithRole(roleId) & MenuInRoleWithMenu(menuId);
        }
    }
}
