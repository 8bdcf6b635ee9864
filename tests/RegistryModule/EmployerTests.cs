/*
 * Checks that an employer added together with a disbursement factor stores both. The factor is
 * read back through its own finder, and the city through the employer lookup.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Xunit;

namespace Tests.RegistryModule
{
    [Collection("Edms")]
    public class EmployerTests
    {
        [Fact]
        public async Task EmployerIsAddedWithItsDisbursementFactors()
        {
            var service = Fixture.Resolve<IEmployerAppService>();

            var employer = await service.AddNewEmployerAsync(new EmployerDTO { Description = "County Government", CompanyCode = "CG01", AddressCity = "Nyeri" },
                new List<EmployerDisbursementFactorDTO> { new EmployerDisbursementFactorDTO { DisbursementDayLowerLimit = 1, DisbursementDayUpperLimit = 15, GracePeriod = 2 } }, Fixture.ServiceHeader);

            // The one factor sent covers disbursement days 1 to 15, so its upper limit must read
            // back as 15.
            var factor = Assert.Single(service.FindEmployerDisbursementFactors(employer.Id, Fixture.ServiceHeader));
            Assert.Equal(15, factor.DisbursementDayUpperLimit);
            Assert.Equal("Nyeri", service.FindEmployer(employer.Id, false, Fixture.ServiceHeader).AddressCity);
        }
    }
}
