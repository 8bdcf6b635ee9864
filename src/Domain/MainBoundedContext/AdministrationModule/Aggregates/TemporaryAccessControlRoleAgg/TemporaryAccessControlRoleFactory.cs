/*
 * Creates a TemporaryAccessControlRole that points at its temporary access control entry by id,
 * with an optional role id and a role name, then gives it a new identity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlRoleAgg
{
    public static class TemporaryAccessControlRoleFactory
    {
        public static TemporaryAccessControlRole CreateTemporaryAccessControlRole(Guid temporaryAccessControlId, Guid? roleId, string roleName)
        {
            var temporaryAccessControlRole = new TemporaryAccessControlRole
            {
                TemporaryAccessControlId = temporaryAccessControlId,
                RoleId = roleId,
                RoleName = roleName,
            };

            temporaryAccessControlRole.GenerateNewIdentity();

            return temporaryAccessControlRole;
        }
    }
}
