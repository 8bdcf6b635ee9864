/*
 * Predicates for finding permission-type-to-role links by permission type, by role name, or by
 * both joined with &.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemPermissionTypeInRoleAgg
{
    public static class SystemPermissionTypeInRoleSpecifications
    {
        public static Specification<SystemPermissionTypeInRole> SystemPermissionType(int systemPermissionType)
        {
            return new DirectSpecification<SystemPermissionTypeInRole>(x => x.SystemPermissionType == systemPermissionType);
        }

        public static Specification<SystemPermissionTypeInRole> SystemPermissionTypeInRole(string roleName)
        {
            // The role name gets no trimming or lowering here, unlike the text searches elsewhere,
            // so any case handling depends on how the predicate is evaluated.
            return new DirectSpecification<SystemPermissionTypeInRole>(x => x.RoleName == roleName);
        }

        public static Specification<SystemPermissionTypeInRole> SystemPermissionTypeAndRoleName(int systemPermissionType, string roleName)
        {
            return SystemPermissionType(systemPermissionType) & SystemPermissionTypeInRole(roleName);
        }
    }
}
