using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeTemporaryRoleAgg
{
    /// <summary>
    /// Each role gets its own copy of the durations, since one request may create several roles from the same ones.
    /// </summary>
    public static class EmployeeTemporaryRoleFactory
    {
        public static EmployeeTemporaryRole CreateEmployeeTemporaryRole(Guid employeeId, string roleName, Duration duration, TimeDuration timeDuration, string reason)
        {
            var employeeTemporaryRole = new EmployeeTemporaryRole
            {
                EmployeeId = employeeId,
                RoleName = roleName,
                Duration = new Duration(duration.StartDate, duration.EndDate),
                TimeDuration = new TimeDuration(timeDuration.StartTime, timeDuration.EndTime),
                Reason = reason,
            };

            employeeTemporaryRole.GenerateNewIdentity();

            return employeeTemporaryRole;
        }
    }
}
