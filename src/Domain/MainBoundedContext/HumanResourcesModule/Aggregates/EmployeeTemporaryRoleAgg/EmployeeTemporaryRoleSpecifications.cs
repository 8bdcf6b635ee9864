/*
 * Builds filters over employee temporary roles: a match-all default, a filter by employee, a
 * filter for roles active at the current local time, and a free-text search over role name, reason
 * and remarks.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.EmployeeTemporaryRoleAgg
{
    public static class EmployeeTemporaryRoleSpecifications
    {
        public static Specification<EmployeeTemporaryRole> DefaultSpec()
        {
            return new TrueSpecification<EmployeeTemporaryRole>();
        }

        public static Specification<EmployeeTemporaryRole> EmployeeTemporaryRoleWithEmployeeId(Guid employeeId)
        {
            return new DirectSpecification<EmployeeTemporaryRole>(x => x.EmployeeId == employeeId);
        }

        /// <summary>
        /// Unlocked roles of the employee whose date range covers today and whose daily time window covers the
        /// current time.
        /// </summary>
        public static Specification<EmployeeTemporaryRole> ActiveEmployeeTemporaryRoleWithEmployeeId(Guid employeeId)
        {
            // The clock is read once, so the date and the time of day come from the same instant;
            // both bounds in the condition below are inclusive.
            var now = DateTime.Now;
            var today = now.Date;
            var timeOfDay = now.TimeOfDay;

            // The date window and the time window are checked separately; for example, a role
            // running for a week from 08:00 to 17:00 matches on each of those days only between
            // those hours.
            return EmployeeTemporaryRoleWithEmployeeId(employeeId) & new DirectSpecification<EmployeeTemporaryRole>(x => !x.IsLocked
                && x.Duration.StartDate <= today && x.Duration.EndDate >= today
                && x.TimeDuration.StartTime <= timeOfDay && x.TimeDuration.EndTime >= timeOfDay);
        }

        public static Specification<EmployeeTemporaryRole> EmployeeTemporaryRoleFullText(string text, int employeeFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<EmployeeTemporaryRole>(x => x.RoleName.ToLower().Contains(text) || x.Reason.ToLower().Contains(text)
                || x.Remarks.ToLower().Contains(text));
        }
    }
}
