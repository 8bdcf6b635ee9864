/*
 * Follows a population register query through its states. The query is added as Queued, authorized
 * once, given the register's response and then found among Queried queries by name. A second test
 * checks that a query with no identity number is refused.
 */
using System;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.RegistryModule
{
    public class PopulationRegisterTests
    {
        private readonly IPopulationRegisterAppService _service = Fixture.Resolve<IPopulationRegisterAppService>();

        [Fact]
        public void AuthorizedQueryTakesTheRegisterResponse()
        {
            var query = _service.AddNewPopulationRegisterQuery(new PopulationRegisterQueryDTO { BranchId = Guid.NewGuid(), CustomerId = Guid.NewGuid(), IdentityType = 1, IdentityNumber = "50000001" }, Fixture.ServiceHeader);
            Assert.Equal((byte)PopulationRegisterQueryStatus.Queued, query.Status);

            Assert.True(_service.AuthorizePopulationRegisterQuery(query, (int)PopulationRegisterQueryAuthOption.Authorize, Fixture.ServiceHeader));
            // Authorizing the same query a second time returns false instead of throwing.
            Assert.False(_service.AuthorizePopulationRegisterQuery(query, (int)PopulationRegisterQueryAuthOption.Authorize, Fixture.ServiceHeader));

            // These fields hold what the register returned; syncing them is expected to move the
            // query to Queried.
            query.FirstName = "Juma";
            query.Surname = "Baraka";
            query.IDNumber = "50000001";
            Assert.True(_service.SyncPopulationRegisterQueryResponse(query, Fixture.ServiceHeader));

            // Filters by status, by today's date range and by the text juma, which must match the
            // first name Juma.
            var found = _service.FindPopulationRegisterQueries((int)PopulationRegisterQueryStatus.Queried, DateTime.Today, DateTime.Today, "juma", 0, 0, 10, Fixture.ServiceHeader);
            // AuthorizedBy must be the user name from the service header that was used to
            // authorize.
            Assert.Contains(found.PageCollection, q => q.Id == query.Id && q.Surname == "Baraka" && q.AuthorizedBy == Fixture.ServiceHeader.ApplicationUserName);
        }

        [Fact]
        public void QueryWithoutIdentityNumberIsRefused()
        {
            // IdentityType alone, with no IdentityNumber, is expected to throw.
            Assert.Throws<InvalidOperationException>(() => _service.AddNewPopulationRegisterQuery(new PopulationRegisterQueryDTO { IdentityType = 1 }, Fixture.ServiceHeader));
        }
    }
}
