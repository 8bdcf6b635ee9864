/*
 * Creates a TemporaryAccessControlSuppressedPermission for one entry id and one permission type,
 * with a fresh identity. Suppressing several types takes one record per type, and nothing here
 * stops the same pair from being created twice.
 */
using System;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlSuppressedPermissionAgg
{
    public static class TemporaryAccessControlSuppressedPermissionFactory
    {
        public static TemporaryAccessControlSuppressedPermission CreateTemporaryAccessControlSuppressedPermission(Guid temporaryAccessControlId, int systemPermissionType)
        {
            var temporaryAccessControlSuppressedPermission = new TemporaryAccessControlSuppressedPermission
            {
                TemporaryAccessControlId = temporaryAccessControlId,
                SystemPermissionType = systemPermissionType,
            };

            temporaryAccessControlSuppressedPermission.GenerateNewIdentity();

            return temporaryAccessControlSuppressedPermission;
        }
    }
}
