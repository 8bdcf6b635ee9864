/*
 * Checks that a numbering series can be added, locked through an update, and found by its prefix
 * text. It also checks that a locked series refuses to allocate an entry, with a message that
 * names the series.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Xunit;

namespace Tests.AdministrationModule
{
    public class NumberingSeriesTests
    {
        [Fact]
        public void AddedSeriesIsFoundByTextAndUpdated()
        {
            var service = Fixture.Resolve<INumberingSeriesAppService>();
            // "LN" plus six random hex characters keeps the text search down to this one series.
            var prefix = "LN" + Guid.NewGuid().ToString("N").Substring(0, 6);

            var added = service.AddNewNumberingSeries(new NumberingSeriesDTO { Description = "Loan numbers", FirstNumber = 1, NextNumber = 2, LastNumber = 999, Padding = 6, Prefix = prefix }, Fixture.ServiceHeader);
            added.IsLocked = true;

            // The update must succeed, and the search must then return the series in its locked
            // state.
            Assert.True(service.UpdateNumberingSeries(added, Fixture.ServiceHeader));
            Assert.True(service.FindNumberingSeries(prefix, 0, 10, Fixture.ServiceHeader).PageCollection.Single().IsLocked);
        }

        [Fact]
        public void LockedSeriesAllocatesNothing()
        {
            var service = Fixture.Resolve<INumberingSeriesAppService>();
            // The series is created already locked, so no update is needed before the allocation
            // attempt.
            var added = service.AddNewNumberingSeries(new NumberingSeriesDTO { Description = "Closed", FirstNumber = 1, NextNumber = 2, LastNumber = 9, IsLocked = true }, Fixture.ServiceHeader);

            var exception = Assert.Throws<InvalidOperationException>(() => service.AllocateNumberingSeriesEntry(added.Id, "ref", Fixture.ServiceHeader));

            // The message quotes the series description, here "Closed", and ends with an
            // exclamation mark.
            Assert.Equal("numbering series 'Closed' is locked!", exception.Message);
        }
    }
}
