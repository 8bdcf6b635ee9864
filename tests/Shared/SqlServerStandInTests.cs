/*
 * Builds a numbering series, turns on seeding of its sequential numbers, ties a membership class
 * to it and adds one customer against it. It then checks the numbers the customer received and how
 * many seeded entries are still at status 0.
 */
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.Shared
{
    /// <summary>
    /// Jobs that reach SQL Server through a SqlConnection, answered by the stand-in (stubs/SqlServer) over PostgreSQL.
    /// </summary>
    public class SqlServerStandInTests
    {
        [Fact]
        public void CustomerTakesItsNumbersFromASeriesSeededByBulkCopy()
        {
            var numberingSeries = Fixture.Resolve<INumberingSeriesAppService>();
            // The series starts at 10 and has 20 as its next number; the assertions below expect
            // the member number 10 and the account number "20".
            var series = numberingSeries.AddNewNumberingSeries(new NumberingSeriesDTO { Description = "Members", FirstNumber = 10, NextNumber = 20, LastNumber = 55, Padding = 4 }, Fixture.ServiceHeader);
            // The seeding flag is set on the series after it exists and is sent back through
            // UpdateNumberingSeries, which must report success.
            series.SeedSequentialNumbers = true;
            Assert.True(numberingSeries.UpdateNumberingSeries(series, Fixture.ServiceHeader));
            var membershipClass = Fixture.Resolve<IMembershipClassAppService>().AddNewMembershipClass(new MembershipClassDTO { Description = "Members", CustomerType = (int)CustomerType.Individual, Prefix = "M-" }, Fixture.ServiceHeader);

            // Both numbering series ids point at the same series, so the member number and the
            // account number come from one series.
            var customer = Fixture.Resolve<ICustomerAppService>().AddNewCustomer(new CustomerDTO { BranchId = Seed.Branch("Stand-in").Id, MembershipClassId = membershipClass.Id, IndividualFirstName = "Achieng", IndividualLastName = "Otieno", MembershipClassNumberingSeriesId = series.Id, BranchNumberingSeriesId = series.Id }, 0, Fixture.ServiceHeader);

            Assert.Equal(10, customer.MemberNumber);
            Assert.Equal("20", customer.AccountNumber);
            // Only the first page of at most ten entries is counted; the expected three rests on
            // every status 0 entry fitting on that page.
            Assert.Equal(3, numberingSeries.FindNumberingSeriesEntries(series.Id, null, 0, 10, Fixture.ServiceHeader).PageCollection.FindAll(entry => entry.Status == 0).Count);
        }
    }
}
