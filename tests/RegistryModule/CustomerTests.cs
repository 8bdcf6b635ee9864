/*
 * Exercises the customer service: updating identity card numbers and keeping them unique, storing
 * origin fields, limiting nominee shares, and searching for customers listed in an uploaded CSV
 * file. Customers come from Seed.Customer, and each test that needs a membership class gets a
 * fresh one from IndividualClassId. The Edms collection makes xUnit run these tests one after
 * another with the other classes in that collection, rather than in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.RegistryModule
{
    [Collection("Edms")]
    public class CustomerTests
    {
        private readonly ICustomerAppService _service = Fixture.Resolve<ICustomerAppService>();

        /// <summary>
        /// Each call creates a new individual membership class with the prefix M-, which later
        /// appears in formatted member numbers.
        /// </summary>
        private static Guid IndividualClassId()
        {
            return Fixture.Resolve<IMembershipClassAppService>().AddNewMembershipClass(new MembershipClassDTO { Description = "Individuals", CustomerType = (int)CustomerType.Individual, Prefix = "M-" }, Fixture.ServiceHeader).Id;
        }

        [Fact]
        public void UpdatedCustomerIsFoundByItsNewIdentityCardNumber()
        {
            var customer = Seed.Customer("Wanjiru", "20000001", IndividualClassId(), 1001);
            var customerDTO = _service.FindCustomer(customer.Id, Fixture.ServiceHeader);

            customerDTO.IndividualIdentityCardNumber = "20000002";
            Assert.True(_service.UpdateCustomer(customerDTO, Fixture.ServiceHeader));

            // The search uses the new number, so finding the customer proves the update was saved.
            var found = Assert.Single(_service.FindCustomersByIdentityCardNumber("20000002", true, Fixture.ServiceHeader));
            Assert.Equal(customer.Id, found.Id);
            // 0001001 is 1001, the number passed to Seed.Customer above, padded with zeros to
            // seven digits.
            Assert.Equal("0001001", found.PaddedSerialNumber);
        }

        [Fact]
        public void NewCustomerKeepsItsOrigin()
        {
            var added = _service.AddNewCustomer(new CustomerDTO { BranchId = Seeded.BranchId, MembershipClassId = IndividualClassId(), IndividualFirstName = "Referred", IndividualLastName = "Member", MembershipClassNumberingSeriesId = Seeded.NumberingSeriesId, BranchNumberingSeriesId = Seeded.NumberingSeriesId, Origin = 2, OriginIdentifier = "CASE-77" }, 0, Fixture.ServiceHeader);

            var found = _service.FindCustomer(added.Id, Fixture.ServiceHeader);
            Assert.Equal(2, found.Origin);
            Assert.Equal("CASE-77", found.OriginIdentifier);
        }

        [Fact]
        public void IdentityCardNumberHeldByAnotherActiveMemberIsRefused()
        {
            var classId = IndividualClassId();
            // Both customers share one class; the holder keeps 30000001, and the other customer
            // then tries to take the same number.
            Seed.Customer("Holder", "30000001", classId, 2001);
            var other = _service.FindCustomer(Seed.Customer("Other", "30000002", classId, 2002).Id, Fixture.ServiceHeader);

            other.IndividualIdentityCardNumber = "30000001";

            Assert.Throws<InvalidOperationException>(() => _service.UpdateCustomer(other, Fixture.ServiceHeader));
        }

        [Fact]
        public void NomineeSharesAboveAHundredPercentAreRefused()
        {
            var customer = Seed.Customer("Nominating");
            _service.UpdateNextOfKinCollection(customer.Id, new List<NextOfKinDTO>
            {
                new NextOfKinDTO { CustomerId = customer.Id, FirstName = "First", LastName = "Nominee", IsNominee = true, NominatedPercentage = 60 },
                new NextOfKinDTO { CustomerId = customer.Id, FirstName = "Second", LastName = "Nominee", IsNominee = true, NominatedPercentage = 30 }
            }, Fixture.ServiceHeader);

            var first = _service.FindNextOfKinCollection(customer.Id, Fixture.ServiceHeader).Find(x => x.FirstName == "First");
            // The shares were 60 and 30; raising the first to 75 gives 75 + 30 = 105, which is
            // above 100 percent.
            first.NominatedPercentage = 75;

            Assert.Throws<InvalidOperationException>(() => _service.UpdateNextOfKin(first, Fixture.ServiceHeader));
            // Two history entries match the two next of kin written above, showing that the
            // refused update added none.
            Assert.Equal(2, _service.FindNextOfKinHistoryCollection(customer.Id, Fixture.ServiceHeader).Count);
        }

        [Fact]
        public void CustomersListedInAnUploadedFileAreFoundByMemberNumber()
        {
            var classId = IndividualClassId();
            // Only the listed customer gets member number 4711, the number written in the CSV file
            // below.
            var listed = Seed.Customer("Listed", null, classId, 0, 4711);
            Seed.Customer("Unlisted", null, classId);

            var directory = Fixture.Resolve<IServiceBrokerConfigOptions>().GetServiceBrokerSettings(Fixture.ServiceHeader).FileUploadDirectory;
            // CreateDirectory does nothing when the directory already exists, so the files can be
            // written on every run.
            Directory.CreateDirectory(directory);
            File.WriteAllText(Path.Combine(directory, "members.csv"), "Name,MemberNumber,Amount\nListed,4711,100\n");
            // The data row in this second file lacks the Amount column, and the search on this
            // file is expected to be refused.
            File.WriteAllText(Path.Combine(directory, "broken.csv"), "Name,MemberNumber,Amount\nListed,4711\n");

            var page = _service.FindCustomersByFile((int)CustomerType.Individual, "members.csv", 0, 10, Fixture.ServiceHeader);

            Assert.Equal(listed.Id, Assert.Single(page.PageCollection).Id);
            // The formatted number joins the class prefix M- with 4711 padded to five digits.
            Assert.Equal("M-04711", page.PageCollection[0].FormattedMemberNumber);
            Assert.Throws<InvalidOperationException>(() => _service.FindCustomersByFile((int)CustomerType.Individual, "broken.csv", 0, 10, Fixture.ServiceHeader));
        }
    }
}
