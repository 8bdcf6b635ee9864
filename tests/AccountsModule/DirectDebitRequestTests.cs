/*
 * Checks that a direct debit request is found by status, date range and reference. The same search
 * with a different status returns nothing. A random reference keeps other rows out of the results.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Xunit;

namespace Tests.AccountsModule
{
    public class DirectDebitRequestTests
    {
        [Fact]
        public async Task AddedRequestIsFoundByStatusDateAndReference()
        {
            var service = Fixture.Resolve<IDirectDebitRequestAppService>();
            var reference = Guid.NewGuid().ToString("N");

            var added = await service.AddNewDirectDebitRequestAsync(new DirectDebitRequestDTO { CustomerAccountId = Guid.NewGuid(), Status = 3, RefNumber = reference, DRAccount = "0100", DRAmount = 1500m, CRAccount = "0200", CRAmount = 1500m, PostingDate = DateTime.Today, Narrative = "Premium" }, Fixture.ServiceHeader);

            // The request is stored with status 3. The same search with status 4 below must come
            // back empty.
            var page = await service.FindDirectDebitRequestsAsync(3, DateTime.Today, DateTime.Today.AddDays(1), reference, 1, 0, 10, Fixture.ServiceHeader);
            var otherStatus = await service.FindDirectDebitRequestsAsync(4, DateTime.Today, DateTime.Today.AddDays(1), reference, 1, 0, 10, Fixture.ServiceHeader);

            Assert.Equal(added.Id, page.PageCollection.Single().Id);
            Assert.Empty(otherStatus.PageCollection);
        }
    }
}
