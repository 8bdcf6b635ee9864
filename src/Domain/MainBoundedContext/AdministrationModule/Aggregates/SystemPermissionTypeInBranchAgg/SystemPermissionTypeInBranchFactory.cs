/*
 * Creates a SystemPermissionTypeInBranch for a permission type and a branch id and assigns it a
 * new identity. It sets only the foreign key and leaves the Branch navigation property unset.
 */
using System;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemPermissionTypeInBranchAgg
{
    public static class SystemPermissionTypeInBranchFactory
    {
        public static SystemPermissionTypeInBranch CreateSystemPermissionTypeInBranch(int systemPermissionType, Guid branchId)
        {
            var systemPermissionTypeInBranch = new SystemPermissionTypeInBranch
            {
                SystemPermissionType = systemPermissionType,
                BranchId = branchId,
            };

            systemPermissionTypeInBranch.GenerateNewIdentity();

            return systemPermissionTypeInBranch;
        }
    }
}
