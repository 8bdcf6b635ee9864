/*
 * Checks that an employment sector added by command string and then renamed through the resolved
 * service is found by its new name and keeps its median income.
 */
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.RegistryModule
{
    public class EmploymentSectorTests
    {
        [Fact]
        public void UpdatedEmploymentSectorIsFoundByItsNewText()
        {
            var added = (EmploymentSectorDTO)Fixture.Execute("IEmploymentSectorAppService.AddNewEmploymentSector {\"employmentSectorDTO\": {\"Description\": \"Agriculture\", \"MedianIncome\": 25000}}");

            added.Description = "Agribusiness";
            Assert.True(Fixture.Resolve<IEmploymentSectorAppService>().UpdateEmploymentSector(added, Fixture.ServiceHeader));

            // The lowercase search text must match the renamed description, and MedianIncome must
            // still be 25000 after the update.
            var page = (PageCollectionInfo<EmploymentSectorDTO>)Fixture.Execute("IEmploymentSectorAppService.FindEmploymentSectors {\"text\": \"agribusiness\", \"pageIndex\": 0, \"pageSize\": 10}");

            Assert.Contains(page.PageCollection, s => s.Id == added.Id && s.MedianIncome == 25000m);
        }
    }
}
