/*
 * Builds a filter matching suppressed permissions whose temporary role id is in the given list;
 * when called with no ids, it matches nothing.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeSuppressedPermissionAgg
{
    public static class EmployeeSuppressedPermissionSpecifications
    {
        public static Specification<EmployeeSuppressedPermission> EmployeeSuppressedPermissionWithEmployeeTemporaryRoleId(params Guid[] employeeTemporaryRoleIds)
        {
            return new DirectSpecification<EmployeeSuppressedPermission>(x => employeeTemporaryRoleIds.Contains(x.EmployeeTemporaryRoleId));
        }
    }
}
