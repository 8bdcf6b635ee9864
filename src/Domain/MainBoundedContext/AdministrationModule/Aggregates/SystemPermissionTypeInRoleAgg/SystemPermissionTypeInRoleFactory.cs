/*
 * Creates a SystemPermissionTypeInRole for a permission type and a role name, then gives it a new
 * identity. The role name is stored exactly as passed.
 */
namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemPermissionTypeInRoleAgg
{
    public static class SystemPermissionTypeInRoleFactory
    {
        public static SystemPermissionTypeInRole CreateSystemPermissionTypeInRole(int systemPermissionType, string roleName)
        {
            var systemPermissionTypeInRole = new SystemPermissionTypeInRole
            {
                SystemPermissionType = systemPermissionType,
                RoleName = roleName,
            };

            systemPermissionTypeInRole.GenerateNewIdentity();

            return systemPermissionTypeInRole;
        }
    }
}
