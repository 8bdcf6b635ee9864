/*
 * Checks the transaction reference service two ways. One test goes through Fixture.Execute, using
 * a command string that names a service method followed by its JSON arguments. The other resolves
 * the service directly. A random tag placed in the description makes the text search match only
 * the row this test added.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class TransactionReferenceTests
    {
        [Fact]
        public void AddedReferenceIsFoundByTextAndKeepsItsLock()
        {
            var tag = Guid.NewGuid().ToString("N");

            // Execute returns an untyped result, which is cast to the DTO that
            // AddNewTransactionReferenceAsync yields.
            var added = (TransactionReferenceDTO)Fixture.Execute("ITransactionReferenceAppService.AddNewTransactionReferenceAsync {\"transactionReferenceDTO\": {\"Description\": \"Salary " + tag + "\", \"IsLocked\": true}}");

            // The search text is only the tag, not the full "Salary" description, so matching must
            // work on part of the text.
            var found = ((PageCollectionInfo<TransactionReferenceDTO>)Fixture.Execute("ITransactionReferenceAppService.FindTransactionReferencesAsync {\"text\": \"" + tag + "\", \"pageIndex\": 0, \"pageSize\": 10}")).PageCollection.Single();

            Assert.Equal(added.Id, found.Id);
            Assert.True(found.IsLocked);
        }

        [Fact]
        public async Task UpdateOfAnUnknownReferenceFails()
        {
            // The id is brand new, so no row exists to update and the service must return false
            // rather than throw.
            Assert.False(await Fixture.Resolve<ITransactionReferenceAppService>().UpdateTransactionReferenceAsync(new TransactionReferenceDTO { Id = Guid.NewGuid(), Description = "None" }, Fixture.ServiceHeader));
        }
    }
}
