/*
 * Predicates over TemporaryAccessControl: match-all, one employee's entries, that employee's
 * entries in force at the moment the predicate is built, and a text search whose scope is picked
 * by a CustomerFilter value. Search text is trimmed and lowered once, and blank text falls back to
 * match-all.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.TemporaryAccessControlAgg
{
    public static class TemporaryAccessControlSpecifications
    {
        public static Specification<TemporaryAccessControl> DefaultSpec()
        {
            return new TrueSpecification<TemporaryAccessControl>();
        }

        public static Specification<TemporaryAccessControl> TemporaryAccessControlWithEmployeeId(Guid employeeId)
        {
            return new DirectSpecification<TemporaryAccessControl>(x => x.EmployeeId == employeeId);
        }

        /// <summary>
        /// Unlocked entries of the employee whose date range covers today and whose daily time window covers the
        /// current time.
        /// </summary>
        public static Specification<TemporaryAccessControl> ActiveTemporaryAccessControlWithEmployeeId(Guid employeeId)
        {
            // The clock is read once, when the specification is built, and captured as constants;
            // reusing the specification later still tests against this moment.
            var now = DateTime.Now;
            var today = now.Date;
            var timeOfDay = now.TimeOfDay;

            // Both ends are inclusive. With 1 to 10 March and 08:00 to 17:00, an unlocked entry
            // matches on 10 March at 17:00 but not at 17:01. A window such as 22:00 to 06:00,
            // whose end is before its start, never matches.
            return TemporaryAccessControlWithEmployeeId(employeeId) & new DirectSpecification<TemporaryAccessControl>(x => !x.IsLocked
                && x.Duration.StartDate <= today && x.Duration.EndDate >= today
                && x.TimeDuration.StartTime <= timeOfDay && x.TimeDuration.EndTime >= timeOfDay);
        }

        /// <summary>
        /// Matches the text in the employee's name, mobile line or both, as the filter (a CustomerFilter) says; with
        /// no filter, also in the reason, remarks, branch and designation.
        /// </summary>
        public static Specification<TemporaryAccessControl> TemporaryAccessControlFullText(string text, int employeeFilter, int sqlTextSearchMode)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            var nameSpec = new DirectSpecification<TemporaryAccessControl>(x => x.Employee.Customer.Individual.FirstName.ToLower().Contains(text) || x.Employee.Customer.Individual.LastName.ToLower().Contains(text));
            // The mobile line is compared as stored, without lowering.
            var mobileLineSpec = new DirectSpecification<TemporaryAccessControl>(x => x.Employee.Customer.Address.MobileLine.Contains(text));

            switch ((CustomerFilter)employeeFilter)
            {
                case CustomerFilter.Name:
                    return nameSpec;
                case CustomerFilter.MobileLine:
                    return mobileLineSpec;
                // Any other filter value, All included, ORs the name and mobile-line matches with
                // matches on reason, remarks, branch description and designation description.
                default:
                    return nameSpec | mobileLineSpec | new DirectSpecification<TemporaryAccessControl>(x => x.Reason.ToLower().Contains(text) || x.Remarks.ToLower().Contains(text)
                        || x.Branch.Description.ToLower().Contains(text) || x.Designation.Description.ToLower().Contains(text));
            }
        }
    }
}
