/*
 * Predicates over User: lookups by user name, employee, third-party reference and role, a
 * role-scoped text search, and the users not yet reported to the third party. Search text is
 * trimmed and lowered before matching, and blank search text gives match-all. FullText delegates
 * to FullTextWithFilter with the All filter.
 */
using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.UserAgg
{
    public static class UserSpecifications
    {
        public static Specification<User> DefaultSpec()
        {
            return new TrueSpecification<User>();
        }

        public static Specification<User> WithDescription(string description)
        {
            // A null name counts as empty. The name is trimmed, lowered and compared with the
            // lowered stored description, so "  Admin " finds "ADMIN". Unlike the searches below,
            // it matches the whole name, not part of it.
            var userName = (description ?? string.Empty).Trim().ToLower();

            return new DirectSpecification<User>(u => u.Description.ToLower() == userName);
        }

        public static Specification<User> WithEmployeeId(Guid employeeId)
        {
            return new DirectSpecification<User>(u => u.EmployeeId == employeeId);
        }

        public static Specification<User> WithThirdPartyReference(string thirdPartyReference)
        {
            return new DirectSpecification<User>(u => u.ThirdPartyReference == thirdPartyReference);
        }

        public static Specification<User> WithRoleId(Guid roleId)
        {
            return new DirectSpecification<User>(u => u.RoleId == roleId);
        }

        public static Specification<User> WithRoleId(Guid roleId, string text)
        {
            // When the text is blank, FullText returns match-all, so this narrows to the role
            // alone.
            return WithRoleId(roleId) & FullText(text);
        }

        public static Specification<User> FullText(string text)
        {
            return FullTextWithFilter(text, (int)CustomerFilter.All);
        }

        /// <summary>
        /// Matches the text in the employee's name, mobile line or both, as the filter (a CustomerFilter) says; with
        /// no filter, also in the user name, role and third party reference.
        /// </summary>
        public static Specification<User> FullTextWithFilter(string text, int employeeFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            var nameSpec = new DirectSpecification<User>(u => u.Employee.Customer.Individual.FirstName.ToLower().Contains(text) || u.Employee.Customer.Individual.LastName.ToLower().Contains(text));
            // The mobile line is compared as stored, without lowering.
            var mobileLineSpec = new DirectSpecification<User>(u => u.Employee.Customer.Address.MobileLine.Contains(text));

            switch ((CustomerFilter)employeeFilter)
            {
                case CustomerFilter.Name:
                    return nameSpec;
                case CustomerFilter.MobileLine:
                    return mobileLineSpec;
                default:
                    // Any other filter value, All included, also matches the user name, the role
                    // description and the third-party reference.
                    return nameSpec | mobileLineSpec | new DirectSpecification<User>(u => u.Description.ToLower().Contains(text) || u.Role.Description.ToLower().Contains(text)
                        || u.ThirdPartyReference.ToLower().Contains(text));
            }
        }

        /// <summary>
        /// Users created within the last <paramref name="daysCap"/> days that the third party has not yet been told of.
        /// </summary>
        public static Specification<User> QueableUsers(int daysCap)
        {
            // The cut-off is midnight today minus daysCap days, computed once when the
            // specification is built. With daysCap 7 on 10 March, users created from 3 March 00:00
            // onward are kept.
            var since = DateTime.Today.AddDays(-daysCap);

            return new DirectSpecification<User>(u => !u.IsThirdPartyNotified && u.CreatedDate >= since);
        }
    }
}
