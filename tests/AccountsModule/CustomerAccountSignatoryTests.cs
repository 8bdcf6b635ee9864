/*
 * Checks that signatories added for one account are found by that account id, each with its
 * address city and a signature image id, and that removing one leaves the other. A fresh account
 * id keeps the lookup limited to this test's two rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Xunit;

namespace Tests.AccountsModule
{
    public class CustomerAccountSignatoryTests
    {
        [Fact]
        public void SignatoriesAreFoundByTheirAccountWithAddressAndImages()
        {
            var service = Fixture.Resolve<ICustomerAccountSignatoryAppService>();
            var customerAccountId = Guid.NewGuid();

            Assert.True(service.AddNewCustomerAccountSignatories(new List<CustomerAccountSignatoryDTO>
            {
                new CustomerAccountSignatoryDTO { CustomerAccountId = customerAccountId, FirstName = "Jane", LastName = "Doe", AddressCity = "Nakuru" },
                new CustomerAccountSignatoryDTO { CustomerAccountId = customerAccountId, FirstName = "John", LastName = "Doe", AddressCity = "Eldoret" }
            }, Fixture.ServiceHeader));

            var signatories = service.FindCustomerAccountSignatories(customerAccountId, Fixture.ServiceHeader);

            // The cities are sorted before comparing because the test does not depend on the order
            // the service returns them in.
            Assert.Equal(new[] { "Eldoret", "Nakuru" }, signatories.Select(s => s.AddressCity).OrderBy(c => c));
            // No image id is supplied on add, yet every signatory found is expected to have one.
            Assert.All(signatories, s => Assert.NotNull(s.SignatureImageId));

            Assert.True(service.RemoveCustomerAccountSignatories(signatories.Take(1).ToList(), Fixture.ServiceHeader));
            Assert.Single(service.FindCustomerAccountSignatories(customerAccountId, Fixture.ServiceHeader));
        }
    }
}
