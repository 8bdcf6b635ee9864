/*
 * Checks that a dividend code added through a command string keeps its locked flag and is found by
 * a lowercase text search.
 */
using Application.MainBoundedContext.DTO.RegistryModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.RegistryModule
{
    public class DividendCodeTests
    {
        [Fact]
        public void AddedDividendCodeIsFoundByText()
        {
            var added = (DividendCodeDTO)Fixture.Execute("IDividendCodeAppService.AddNewDividendCodeAsync {\"dividendCodeDTO\": {\"Description\": \"Quarterly Dividend\", \"IsLocked\": true}}");

            var page = (PageCollectionInfo<DividendCodeDTO>)Fixture.Execute("IDividendCodeAppService.FindDividendCodesAsync {\"text\": \"quarterly\", \"pageIndex\": 0, \"pageSize\": 10}");

            Assert.True(added.IsLocked);
            // Contains is used rather than Single because codes with the same description may
            // already exist.
            Assert.Contains(page.PageCollection, d => d.Id == added.Id);
        }
    }
}
