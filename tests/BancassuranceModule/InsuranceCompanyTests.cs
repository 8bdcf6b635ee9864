/*
 * Checks that editing an insurance company's description is saved and searchable. The company is
 * added through a fixture command string, renamed through the resolved service, then found by a
 * word that only its new description contains.
 */
using System.Linq;
using Application.MainBoundedContext.BancassuranceModule.Services;
using Application.MainBoundedContext.DTO.BancassuranceModule;
using Xunit;

namespace Tests.BancassuranceModule
{
    public class InsuranceCompanyTests
    {
        [Fact]
        public void UpdatedInsuranceCompanyIsFoundByItsNewText()
        {
            var added = (InsuranceCompanyDTO)Fixture.Execute("IInsuranceCompanyAppService.AddInsuranceCompanyAsync {\"insuranceCompanyDTO\": {\"Description\": \"Madison Insurance\"}}");
            var service = Fixture.Resolve<IInsuranceCompanyAppService>();

            added.Description = "Madison General Insurance";
            Assert.True(service.UpdateInsuranceCompanyAsync(added, Fixture.ServiceHeader).Result);

            // Single requires exactly one match for "general".
            Assert.Equal(added.Id, service.FindInsuranceCompaniesAsync("general", 0, 10, Fixture.ServiceHeader).Result.PageCollection.Single().Id);
        }
    }
}
