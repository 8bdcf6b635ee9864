/*
 * Groups menu-role pairings under one menu id; the list is null until assigned.
 */
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class MenusInRoleDTO
    {
        public int MenuId { get; set; }

        public List<MenuInRoleDTO> MenuInRoles { get; set; }
    }
}
