/*
 * Checks the loan product exemption service. An exemption is created for a loan product, with its
 * customer entries either passed alongside it or added one at a time, and customers are then
 * matched against it. The async adds are awaited before the synchronous fetch reads the stored
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Xunit;

namespace Tests.RegistryModule
{
    public class LoanProductExemptionTests
    {
        private readonly ILoanProductExemptionAppService _service = Fixture.Resolve<ILoanProductExemptionAppService>();

        [Fact]
        public async Task ExemptedCustomerIsFoundForTheLoanProduct()
        {
            var loanProductId = Guid.NewGuid();
            var customer = Seed.Customer("Exempted");

            // The entry is passed with the exemption and has no LoanProductExemptionId of its own;
            // the assert below expects it to be linked to the new exemption.
            var exemption = await _service.AddNewLoanProductExemptionAsync(new LoanProductExemptionDTO { LoanProductId = loanProductId, Description = "Board exemption" },
                new List<LoanProductExemptionEntryDTO> { new LoanProductExemptionEntryDTO { CustomerId = customer.Id, Remarks = "Board member" } }, Fixture.ServiceHeader);

            var entry = Assert.Single(_service.FetchCustomerLoanProductExemptions(customer.Id, loanProductId, Fixture.ServiceHeader));
            Assert.Equal(exemption.Id, entry.LoanProductExemptionId);
            // A fresh random loan product id matches nothing, so the fetch filters by loan product
            // as well as by customer.
            Assert.Empty(_service.FetchCustomerLoanProductExemptions(customer.Id, Guid.NewGuid(), Fixture.ServiceHeader));
        }

        [Fact]
        public async Task CustomerAlreadyLinkedToTheExemptionIsRefused()
        {
            var customer = Seed.Customer("Linked");
            var exemption = await _service.AddNewLoanProductExemptionAsync(new LoanProductExemptionDTO { LoanProductId = Guid.NewGuid(), Description = "Once" }, Fixture.ServiceHeader);
            // The same DTO is sent twice, so the second add carries exactly the same exemption and
            // customer pair.
            var entry = new LoanProductExemptionEntryDTO { LoanProductExemptionId = exemption.Id, CustomerId = customer.Id };

            await _service.AddNewLoanProductExemptionEntryAsync(entry, Fixture.ServiceHeader);

            // The duplicate pair is expected to fail with InvalidOperationException instead of
            // adding a second entry.
            await Assert.ThrowsAsync<InvalidOperationException>(() => _service.AddNewLoanProductExemptionEntryAsync(entry, Fixture.ServiceHeader));
        }
    }
}
