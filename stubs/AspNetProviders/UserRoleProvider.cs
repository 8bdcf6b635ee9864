// Stand-in for the ASP.NET role store (System.Web.Security.Roles) of the web program's sign-in, which is not in this
// repository: a role provider that answers from the program's own users and roles, where a user's role is the Role
// of the User aggregate, named by its description. It reads through the repository in the caller's DbContextScope
// (the services call Roles inside one). Only GetUsersInRole, which the code calls, does work.
using System;
using System.Linq;
using System.Web.Security;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.UserAgg;
using Domain.Seedwork.Specification;
using Infrastructure.Data.MainBoundedContext.Repositories;

namespace Stubs.AspNetProviders
{
    public class UserRoleProvider : RoleProvider
    {
        public override string ApplicationName { get; set; }

        /// <summary>
        /// The names (descriptions) of the users whose role is named roleName, case-insensitive.
        /// </summary>
        public override string[] GetUsersInRole(string roleName)
        {
            var lowered = (roleName ?? string.Empty).Trim().ToLower();

            return new Repository<User>().AllMatching(new DirectSpecification<User>(u => u.Role.Description.ToLower() == lowered), null)
                .Select(u => u.Description).ToArray();
        }

        public override bool IsUserInRole(string username, string roleName) { throw new NotSupportedException(); }

        public override string[] GetRolesForUser(string username) { throw new NotSupportedException(); }

        public override void CreateRole(string roleName) { throw new NotSupportedException(); }

        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole) { throw new NotSupportedException(); }

        public override bool RoleExists(string roleName) { throw new NotSupportedException(); }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }

        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames) { throw new NotSupportedException(); }

        public override string[] GetAllRoles() { throw new NotSupportedException(); }

        public override string[] FindUsersInRole(string roleName, string usernameToMatch) { throw new NotSupportedException(); }
    }
}
