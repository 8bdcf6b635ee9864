/*
 * Checks concession exceptions, which group per-customer concession entries under one credit type.
 * The tests cover looking up entries by customer and credit type, replacing the entries on update,
 * and refusing a second exception for the same credit type. Each test uses a new random credit
 * type id, so exceptions made by other tests cannot match.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Xunit;

namespace Tests.RegistryModule
{
    public class ConcessionExceptionTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so this service is resolved
        /// once per test.
        /// </summary>
        private readonly IConcessionExceptionAppService _service = Fixture.Resolve<IConcessionExceptionAppService>();

        [Fact]
        public async Task EntriesOfAnExemptionAreFoundByCustomerAndCreditType()
        {
            var creditTypeId = Guid.NewGuid();
            var customer = Seed.Customer("Concessioned");

            var exemption = await _service.AddNewConcessionExceptionAsync(new ConcessionExceptionDTO { CreditTypeId = creditTypeId, Description = "Staff concession" },
                new List<ConcessionExceptionEntryDTO> { new ConcessionExceptionEntryDTO { CustomerId = customer.Id, ConcessionType = 1, ConcessionPercentage = 50m, Remarks = "Staff" } }, Fixture.ServiceHeader);

            // Assert.Single requires exactly one entry, and that entry must carry its exception's
            // id and the customer's first name along with the percentage.
            var entry = Assert.Single(_service.FindConcessionExceptionEntriesByCustomerIdAndCreditTypeId(customer.Id, creditTypeId, Fixture.ServiceHeader));
            Assert.Equal(exemption.Id, entry.ConcessionExceptionId);
            Assert.Equal(50m, entry.ConcessionPercentage);
            Assert.Equal("Concessioned", entry.CustomerIndividualFirstName);
        }

        [Fact]
        public async Task UpdateWithOnlyNewEntriesReplacesTheEntries()
        {
            var creditTypeId = Guid.NewGuid();
            var first = Seed.Customer("Former");
            var second = Seed.Customer("Current");
            var exemption = await _service.AddNewConcessionExceptionAsync(new ConcessionExceptionDTO { CreditTypeId = creditTypeId, Description = "Board concession" },
                new List<ConcessionExceptionEntryDTO> { new ConcessionExceptionEntryDTO { CustomerId = first.Id, ConcessionType = 1, ConcessionPercentage = 20m } }, Fixture.ServiceHeader);

            // The update sends only an entry for the second customer, so the first customer's
            // entry must be removed rather than kept.
            Assert.True(await _service.UpdateConcessionExceptionAsync(exemption,
                new List<ConcessionExceptionEntryDTO> { new ConcessionExceptionEntryDTO { CustomerId = second.Id, ConcessionType = 1, ConcessionPercentage = 30m } }, Fixture.ServiceHeader));

            Assert.Empty(_service.FindConcessionExceptionEntriesByCustomerIdAndCreditTypeId(first.Id, creditTypeId, Fixture.ServiceHeader));
            Assert.Equal(30m, Assert.Single(_service.FindConcessionExceptionEntriesByCustomerIdAndCreditTypeId(second.Id, creditTypeId, Fixture.ServiceHeader)).ConcessionPercentage);
        }

        [Fact]
        public async Task SecondExemptionForTheSameCreditTypeIsRefused()
        {
            var creditTypeId = Guid.NewGuid();
            await _service.AddNewConcessionExceptionAsync(new ConcessionExceptionDTO { CreditTypeId = creditTypeId, Description = "First" }, Fixture.ServiceHeader);

            // The refusal rests only on the repeated credit type id, since the two descriptions
            // differ.
            await Assert.ThrowsAsync<InvalidOperationException>(() => _service.AddNewConcessionExceptionAsync(new ConcessionExceptionDTO { CreditTypeId = creditTypeId, Description = "Second" }, Fixture.ServiceHeader));
        }
    }
}
