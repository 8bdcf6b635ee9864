/*
 * Checks that a risk register entry is added and then found by text. It also checks that an entry
 * carrying only a description is refused with InvalidOperationException.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Xunit;

namespace Tests.AdministrationModule
{
    public class RiskRegisterTests
    {
        [Fact]
        public async Task AddedRiskIsFoundByText()
        {
            var service = Fixture.Resolve<IRiskRegisterAppService>();
            // The random tag in the description makes the search below return only this entry.
            var tag = Guid.NewGuid().ToString("N");

            var added = await service.AddRiskRegisterAsync(new RiskRegisterDTO { Description = "Cash shortage " + tag, Owner = "Treasury", Mitigation = "Daily limits", OccurrenceDate = DateTime.Today, Frequency = 1, Impact = 2, Severity = 3 }, Fixture.ServiceHeader);

            var page = await service.FindRiskRegistersAsync(tag, 0, 10, Fixture.ServiceHeader);

            // Single fails if the tag matched nothing or more than one row.
            Assert.Equal(added.Id, page.PageCollection.Single().Id);
        }

        [Fact]
        public async Task RiskWithoutOwnerIsRefused()
        {
            // Only Description is set; Owner and every other field keep their defaults.
            await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IRiskRegisterAppService>().AddRiskRegisterAsync(new RiskRegisterDTO { Description = "Fraud" }, Fixture.ServiceHeader));
        }
    }
}
