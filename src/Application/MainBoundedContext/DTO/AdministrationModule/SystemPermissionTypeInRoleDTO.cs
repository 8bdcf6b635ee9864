/*
 * Links an integer system permission type to a role named by text, not by id.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class SystemPermissionTypeInRoleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public int SystemPermissionType { get; set; }

        public string RoleName { get; set; }
    }
}
