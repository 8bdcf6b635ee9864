/*
 * Names a role under a temporary access control entry by an optional role id and a role name.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlRoleAgg
{
    public class TemporaryAccessControlRole : Entity
    {
        public Guid TemporaryAccessControlId { get; set; }

        public Guid? RoleId { get; set; }

        public string RoleName { get; set; }
    }
}
