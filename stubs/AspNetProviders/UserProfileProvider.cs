// Stand-in for the ASP.NET profile store (System.Web.Profile.ProfileBase) of the web program's sign-in, which is not
// in this repository: a profile provider that answers from the program's own users, where a user's employee is the
// EmployeeId of the User aggregate whose description is the user name. It reads through the repository in the
// caller's DbContextScope (the services read profiles inside one). Only GetPropertyValues, which the code calls,
// does work: it gives the EmployeeId property (a Guid string) and leaves any other property at its default.
using System;
using System.Configuration;
using System.Linq;
using System.Web.Profile;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.UserAgg;
using Infrastructure.Data.MainBoundedContext.Repositories;

namespace Stubs.AspNetProviders
{
    public class UserProfileProvider : ProfileProvider
    {
        public override string ApplicationName { get; set; }

        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
        {
            var user = new Repository<User>().AllMatching(UserSpecifications.WithDescription((string)context["UserName"]), null).FirstOrDefault();

            var values = new SettingsPropertyValueCollection();
            foreach (SettingsProperty property in collection)
            {
                var value = new SettingsPropertyValue(property);
                if (property.Name == "EmployeeId" && user != null)
                    value.PropertyValue = user.EmployeeId.ToString();

                values.Add(value);
            }

            return values;
        }

        public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection) { throw new NotSupportedException(); }

        public override int DeleteProfiles(ProfileInfoCollection profiles) { throw new NotSupportedException(); }

        public override int DeleteProfiles(string[] usernames) { throw new NotSupportedException(); }

        public override int DeleteInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotSupportedException(); }

        public override int GetNumberOfInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate) { throw new NotSupportedException(); }

        public override ProfileInfoCollection GetAllProfiles(ProfileAuthenticationOption authenticationOption, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }

        public override ProfileInfoCollection GetAllInactiveProfiles(ProfileAuthenticationOption authenticationOption, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }

        public override ProfileInfoCollection FindProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }

        public override ProfileInfoCollection FindInactiveProfilesByUserName(ProfileAuthenticationOption authenticationOption, string usernameToMatch, DateTime userInactiveSinceDate, int pageIndex, int pageSize, out int totalRecords) { throw new NotSupportedException(); }
    }
}
