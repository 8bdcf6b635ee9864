/*
 * Creates a temporary role for an employee from a role name, date duration, time window and
 * reason, then generates its identity. Record status and remarks keep their defaults, and the role
 * starts unlocked.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeTemporaryRoleAgg
{
    public static class EmployeeTemporaryRoleFactory
    {
        public static EmployeeTemporaryRole CreateEmployeeTemporaryRole(Guid employeeId, string roleName, Duration duration, TimeDuration timeDuration, string reason)
        {
            var employeeTemporaryRole = new EmployeeTemporaryRole
            {
                EmployeeId = employeeId,
                RoleName = roleName,
                Duration = duration,
                TimeDuration = timeDuration,
                Reason = reason,
            };

            employeeTemporaryRole.GenerateNewIdentity();

            return employeeTemporaryRole;
        }
    }
}
