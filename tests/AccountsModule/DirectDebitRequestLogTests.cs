/*
 * Checks that updating a direct debit request log persists its changes. The test adds a log,
 * changes its payer name and cancelled flag, saves it, and then searches by the new payer name.
 * Only a saved update can make that search find the log.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Xunit;

namespace Tests.AccountsModule
{
    public class DirectDebitRequestLogTests
    {
        [Fact]
        public async Task UpdatedLogIsFoundByItsPayer()
        {
            var service = Fixture.Resolve<IDirectDebitRequestLogAppService>();
            // The random suffix makes the payer name unique, so Single() below finds only this
            // log.
            var payer = "Payer " + Guid.NewGuid().ToString("N");

            var added = await service.AddNewDirectDebitRequestLogAsync(new DirectDebitRequestLogDTO { CustomerAccountId = Guid.NewGuid(), Amount = 200m, PayerName = "Someone", DueDate = DateTime.Today, StartDate = DateTime.Today, EndDate = DateTime.Today.AddMonths(6), DateOfEntry = DateTime.Today }, Fixture.ServiceHeader);
            added.PayerName = payer;
            added.IsCancelled = true;

            Assert.True(await service.UpdateDirectDebitRequestLogAsync(added, Fixture.ServiceHeader));

            // The search is run with filter value 2 and the new payer name. The log was added as
            // "Someone", so finding it here proves the update was stored.
            var found = (await service.FindDirectDebitRequestLogsAsync(DateTime.Today, DateTime.Today.AddDays(1), payer, 2, 0, 10, Fixture.ServiceHeader)).PageCollection.Single();

            Assert.Equal(added.Id, found.Id);
            Assert.True(found.IsCancelled);
        }
    }
}
