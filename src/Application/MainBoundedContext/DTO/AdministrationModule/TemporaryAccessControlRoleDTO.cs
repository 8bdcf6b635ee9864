/*
 * Ties a nullable role to a temporary access grant; its comparer equates rows whose RoleId
 * matches, including two nulls.
 */
using System;

namespace Application.MainBoundedContext.DTO.AdministrationModule
{
    public class TemporaryAccessControlRoleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid TemporaryAccessControlId { get; set; }

        public Guid? RoleId { get; set; }

        public string RoleName { get; set; }
    }
}
