/*
 * Gives a role access to one menu. The menu is identified by an integer MenuId, and the role is
 * held as an id and as a navigable Role.
 */
using System;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.RoleAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.MenuInRoleAgg
{
    public class MenuInRole : Entity
    {
        public Guid RoleId { get; set; }

        public virtual Role Role { get; set; }

        public int MenuId { get; set; }
    }
}
