using System;
using Application.MainBoundedContext.ThirdPartyModule.Services;
using Xunit;

namespace Tests.ThirdPartyModule
{
    /// <summary>
    /// Against the directory stand-in (stubs/ActiveDirectory) and the users of its directory.ldif.
    /// </summary>
    public class ActiveDirectoryTests
    {
        [Fact]
        public void UserIsFoundByNameWithLoginAndMail()
        {
            // The text "wanjiku" must match exactly one principal.
            var page = Fixture.Resolve<IActiveDirectoryAppService>().FindActiveDirectoryPrincipals("wanjiku", 0, 10, Fixture.ServiceHeader);

            var principal = Assert.Single(page.PageCollection);
            Assert.Equal("jwanjiku", principal.LoginName);
            Assert.Equal("jane.wanjiku@sacco.local", principal.EmailAddress);
            Assert.Equal("CN=Jane Wanjiku,OU=Staff,DC=sacco,DC=local", principal.DistinguishedName);
        }

        [Fact]
        public void UsersAreListedByNameWithoutContacts()
        {
            // With three users in all and a page size of two, page index 1 holds only the third
            // user by name, so the page has a single entry.
            var page = Fixture.Resolve<IActiveDirectoryAppService>().FindActiveDirectoryPrincipals(null, 1, 2, Fixture.ServiceHeader);

            Assert.Equal(3, page.ItemsCount);
            Assert.Equal("Peter Otieno", Assert.Single(page.PageCollection).FullName);
        }

        [Fact]
        public void UserLogsOnWithThePasswordOnly()
        {
            var service = Fixture.Resolve<IActiveDirectoryAppService>();

            Assert.True(service.AuthenticateUser("jwanjiku", "Jane#2024", Fixture.ServiceHeader));
            // An empty password returns false, while a wrong password throws; the two failures
            // take different paths.
            Assert.False(service.AuthenticateUser("jwanjiku", "", Fixture.ServiceHeader));
            Assert.ThrowsAny<Exception>(() => service.AuthenticateUser("jwanjiku", "Peter#2024", Fixture.ServiceHeader));
        }
    }
}
