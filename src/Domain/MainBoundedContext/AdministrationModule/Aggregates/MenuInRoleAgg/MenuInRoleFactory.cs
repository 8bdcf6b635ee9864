/*
 * Creates a link between a role and a menu with a new identity. It does not look for an existing
 * link for the same pair.
 */
using System;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.MenuInRoleAgg
{
    public static class MenuInRoleFactory
    {
        public static MenuInRole CreateMenuInRole(Guid roleId, int menuId)
        {
            var menuInRole = new MenuInRole
            {
                RoleId = roleId,
                MenuId = menuId,
            };

            menuInRole.GenerateNewIdentity();

            return menuInRole;
        }
    }
}
