/*
 * Checks that an added cheque truncation request can be found by its cheque number under one
 * search filter but not under another. A random 10-character cheque number keeps the search from
 * matching other rows.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Xunit;

namespace Tests.AccountsModule
{
    public class ChequeTruncationRequestTests
    {
        [Fact]
        public async Task AddedRequestIsFoundByChequeNumberOnly()
        {
            var service = Fixture.Resolve<IChequeTruncationRequestAppService>();
            var chequeNumber = Guid.NewGuid().ToString("N").Substring(0, 10);

            var added = await service.AddNewChequeTruncationRequestAsync(new ChequeTruncationRequestDTO { CustomerAccountId = Guid.NewGuid(), Status = 1, ChequeNumber = chequeNumber, RefNumber = "REF-" + chequeNumber, DRAmount = 900m, CRAmount = 900m, PostingDate = DateTime.Today }, Fixture.ServiceHeader);

            // The same search text is run under filter values 2 and 3. Only 2 is expected to find
            // the request, and 3 is expected to return nothing.
            var byCheque = await service.FindChequeTruncationRequestsAsync(1, DateTime.Today, DateTime.Today.AddDays(1), chequeNumber, 2, 0, 10, Fixture.ServiceHeader);
            var byAccount = await service.FindChequeTruncationRequestsAsync(1, DateTime.Today, DateTime.Today.AddDays(1), chequeNumber, 3, 0, 10, Fixture.ServiceHeader);

            Assert.Equal(added.Id, byCheque.PageCollection.Single().Id);
            Assert.Empty(byAccount.PageCollection);
        }
    }
}
