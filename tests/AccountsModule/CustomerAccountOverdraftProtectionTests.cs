/*
 * Checks overdraft protection for customer accounts: approving a protection, capping the available
 * overdraft at the product limit, finding protections by customer name, refusing a second
 * protection on the same account, and refusing updates to unknown ids. Each test seeds its own
 * customer account through Seed.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Xunit;

namespace Tests.AccountsModule
{
    public class CustomerAccountOverdraftProtectionTests
    {
        [Fact]
        public void ApprovedProtectionCapsTheAvailableOverdraftAtTheProductLimit()
        {
            var service = Fixture.Resolve<ICustomerAccountOverdraftProtectionAppService>();
            var customerAccount = Seed.CustomerAccount("Overdrawn");

            var added = service.AddNewCustomerAccountOverdraftProtection(new CustomerAccountOverdraftProtectionDTO { CustomerAccountId = customerAccount.Id, OverdraftLimit = 5000m, Remarks = "Salary advance" }, Fixture.ServiceHeader);
            // Setting RecordStatus to 2 and saving is the step the test name calls approval.
            added.RecordStatus = 2;
            Assert.True(service.UpdateCustomerAccountOverdraftProtection(added, Fixture.ServiceHeader));

            // The protection asks for 5000, but the product's maximum is 3000. The available limit
            // is expected to be the lower of the two, 3000.
            var customerAccounts = new List<CustomerAccountDTO> { new CustomerAccountDTO { Id = customerAccount.Id, CustomerAccountTypeProductCode = 1, CustomerAccountTypeTargetProductMaximumOverdraftLimit = 3000m } };
            // The fetch writes AvailableOverdraftLimit onto the DTOs in the list it is given.
            service.FetchCustomerAccountAvailableOverdraftBalance(customerAccounts, Fixture.ServiceHeader);

            Assert.Equal(3000m, customerAccounts[0].AvailableOverdraftLimit);
            // A lower-case search finds the seeded customer, whose full name is expected to be the
            // seeded name followed by "Member".
            Assert.Equal("Overdrawn Member", service.FindCustomerAccountsOverdraftProtection("overdrawn", 0, 0, 10, Fixture.ServiceHeader).PageCollection[0].CustomerAccountCustomerFullName);
        }

        [Fact]
        public void SecondProtectionOfAnAccountIsNotAdded()
        {
            var service = Fixture.Resolve<ICustomerAccountOverdraftProtectionAppService>();
            var customerAccount = Seed.CustomerAccount("Twice");

            Assert.NotNull(service.AddNewCustomerAccountOverdraftProtection(new CustomerAccountOverdraftProtectionDTO { CustomerAccountId = customerAccount.Id, OverdraftLimit = 100m }, Fixture.ServiceHeader));
            // Adding a second protection for the same account returns null instead of throwing.
            Assert.Null(service.AddNewCustomerAccountOverdraftProtection(new CustomerAccountOverdraftProtectionDTO { CustomerAccountId = customerAccount.Id, OverdraftLimit = 200m }, Fixture.ServiceHeader));
        }

        [Fact]
        public void UnknownProtectionIsNotUpdated()
        {
            var service = Fixture.Resolve<ICustomerAccountOverdraftProtectionAppService>();

            // A random id matches no stored protection, so the update reports false.
            Assert.False(service.UpdateCustomerAccountOverdraftProtection(new CustomerAccountOverdraftProtectionDTO { Id = Guid.NewGuid(), OverdraftLimit = 100m, Remarks = "No such protection" }, Fixture.ServiceHeader));
        }
    }
}
