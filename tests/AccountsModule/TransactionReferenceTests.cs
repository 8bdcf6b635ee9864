using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Xunit;

namespace Tests.AccountsModule
{
    public class TransactionReferenceTests
    {
        [Fact]
        public async Task AddedReferenceIsFoundByTextAndKeepsItsLock()
        {
            var service = Fixture.Resolve<ITransactionReferenceAppService>();
            var tag = Guid.NewGuid().ToString("N");

            var added = await service.AddNewTransactionReferenceAsync(new TransactionReferenceDTO { Description = "Salary " + tag, IsLocked = true }, Fixture.ServiceHeader);

            var found = (await service.FindTransactionReferencesAsync(tag, 0, 10, Fixture.ServiceHeader)).PageCollection.Single();

            Assert.Equal(added.Id, found.Id);
            Assert.True(found.IsLocked);
        }

        [Fact]
        public async Task UpdateOfAnUnknownReferenceFails()
        {
            Assert.False(await Fixture.Resolve<ITransactionReferenceAppService>().UpdateTransactionReferenceAsync(new TransactionReferenceDTO { Id = Guid.NewGuid(), Description = "None" }, Fixture.ServiceHeader));
        }
    }
}
