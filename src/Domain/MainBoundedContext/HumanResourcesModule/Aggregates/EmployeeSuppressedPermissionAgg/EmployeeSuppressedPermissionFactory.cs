/*
 * Creates a suppressed-permission entry for one temporary role from the permission type number and
 * the reason, then generates its identity. The type number is stored exactly as given.
 */
using System;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeSuppressedPermissionAgg
{
    public static class EmployeeSuppressedPermissionFactory
    {
        public static EmployeeSuppressedPermission CreateEmployeeSuppressedPermission(Guid employeeTemporaryRoleId, int systemPermissionType, string reason)
        {
            var employeeSuppressedPermission = new EmployeeSuppressedPermission
            {
                EmployeeTemporaryRoleId = employeeTemporaryRoleId,
                SystemPermissionType = systemPermissionType,
                Reason = reason,
            };

            employeeSuppressedPermission.GenerateNewIdentity();

            return employeeSuppressedPermission;
        }
    }
}
