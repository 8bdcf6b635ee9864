/*
 * Specifications for roles: match all, search the description, or pick roles by a set of ids.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AdministrationModule.Aggregates.RoleAgg
{
    public static class RoleSpecifications
    {
        public static Specification<Role> DefaultSpec()
        {
            return new TrueSpecification<Role>();
        }

        public static Specification<Role> FullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // The text was trimmed and lower-cased above. For example, "admin" matches the
            // description "System Admin".
            return new DirectSpecification<Role>(r => r.Description.ToLower().Contains(text));
        }

        public static Specification<Role> RoleWithId(params Guid[] roleIds)
        {
            // Matches roles whose id is in the array. An empty array, including a call with no
            // arguments, matches no role.
            return new DirectSpecification<Role>(r => roleIds.Contains(r.Id));
        }
    }
}
