/*
 * Predicates for finding permission-type-to-branch links by permission type, by branch id, or by
 * both.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.SystemPermissionTypeInBranchAgg
{
    public static class SystemPermissionTypeInBranchSpecifications
    {
        public static Specification<SystemPermissionTypeInBranch> SystemPermissionType(int systemPermissionType)
        {
            return new DirectSpecification<SystemPermissionTypeInBranch>(x => x.SystemPermissionType == systemPermissionType);
        }

        public static Specification<SystemPermissionTypeInBranch> SystemPermissionTypeInBranch(Guid branchId)
        {
            return new DirectSpecification<SystemPermissionTypeInBranch>(x => x.BranchId == branchId);
        }

        /// <summary>
        /// Joins the two single-field predicates with &amp;, so a link matches only when both its
        /// type and its branch id equal the arguments; for example, (5, b) skips a type-5 link that
        /// belongs to another branch.
        /// </summary>
        public static Specification<SystemPermissionTypeInBranch> SystemPermissionTypeAndBranchId(int systemPermissionType, Guid branchId)
        {
            return SystemPermissionType(systemPermissionType) & SystemPermissionTypeInBranch(branchId);
        }
    }
}
