/*
 * Creates a User from employee, role, description, session-lock, two-factor and dashboard
 * settings, then assigns a new identity. The third-party fields stay null or false, and IsLocked
 * starts false.
 */
using System;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.UserAgg
{
    public static class UserFactory
    {
        public static User CreateUser(Guid employeeId, Guid roleId, string description, bool sessionLocked, bool twoFactorActivated, int dashboardCode)
        {
            var user = new User
            {
                EmployeeId = employeeId,
                RoleId = roleId,
                Description = description,
                SessionLocked = sessionLocked,
                TwoFactorActivated = twoFactorActivated,
                DashboardCode = dashboardCode,
            };

            user.GenerateNewIdentity();

            return user;
        }
    }
}
