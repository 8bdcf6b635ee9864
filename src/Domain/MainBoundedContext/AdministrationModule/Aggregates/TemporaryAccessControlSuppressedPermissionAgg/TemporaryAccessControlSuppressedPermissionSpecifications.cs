/*
 * A single predicate that selects every suppressed-permission record under a given temporary
 * access control entry by matching the entry id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlSuppressedPermissionAgg
{
    public static class TemporaryAccessControlSuppressedPermissionSpecifications
    {
        public static Specification<TemporaryAccessControlSuppressedPermission> TemporaryAccessControlSuppressedPermissionWithTemporaryAccessControlId(Guid temporaryAccessControlId)
        {
            return new DirectSpecification<TemporaryAccessControlSuppressedPermission>(p => p.TemporaryAccessControlId == temporaryAccessControlId);
        }
    }
}
