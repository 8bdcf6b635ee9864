/*
 * Checks that a dividend computation stored for a customer is found both by the customer's id and
 * by a search on the customer's name. A random suffix on the name keeps the name search to this
 * customer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.DividendComputationAgg;
using Xunit;

namespace Tests.AccountsModule
{
    public class DividendComputationTests
    {
        [Fact]
        public async Task ComputationsAreFoundByMemberAndByName()
        {
            var service = Fixture.Resolve<IDividendComputationAppService>();
            var name = "Dividend" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var customer = Seed.Customer(name, Tests.Seed.Branch("Meru").Id);

            // The computation is saved straight through the fixture with a random posting period
            // id.
            Fixture.Add(new DividendComputation { CustomerId = customer.Id, PostingPeriodId = Guid.NewGuid(), Amount = 1234.50m });

            Assert.Equal(1234.50m, (await service.FindDividendsComputationsAsync(customer.Id, Fixture.ServiceHeader)).Single().Amount);
            // Searching with the name in upper case still finds the customer, so the name search
            // is expected to ignore case.
            Assert.Equal(customer.Id, (await service.FindDividendsComputationsAsync(name.ToUpper(), 0, 0, 10, Fixture.ServiceHeader)).PageCollection.Single().CustomerId);
        }
    }
}
