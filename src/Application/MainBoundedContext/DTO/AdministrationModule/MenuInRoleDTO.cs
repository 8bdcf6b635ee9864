/*
 * Pairs a role, given by id and an optional RoleDTO, with a menu number.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class MenuInRoleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RoleId { get; set; }

        public RoleDTO Role { get; set; }

        public int MenuId { get; set; }
    }
}
