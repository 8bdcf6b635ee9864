/*
 * Pairs a role, by id and description, with one integer menu id.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class RoleMenuDTO
    {
        public Guid RoleId { get; set; }

        public string RoleDescription { get; set; }

        public int MenuId { get; set; }
    }
}
