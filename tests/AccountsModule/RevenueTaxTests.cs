/*
 * Checks how withheld taxes are computed. A revenue tax linked to a levy with two GL splits yields
 * one tax line per split, and a value given as tax-exclusive yields no lines at all. Levies and
 * splits are saved directly through the fixture before the revenue tax links to them.
 */
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LevyAgg;
using Xunit;

namespace Tests.AccountsModule
{
    public class RevenueTaxTests
    {
        [Fact]
        public void WithholdingTaxesSplitTheLevyOnTheTaxBase()
        {
            var service = Fixture.Resolve<IRevenueTaxAppService>();
            var exciseDuty = Seed.ChartOfAccount("Excise duty payable", 21010);
            var stampDuty = Seed.ChartOfAccount("Stamp duty payable", 21020);
            // A 10 percent levy is split 60/40 between the excise and stamp duty GL accounts.
            var levy = Fixture.Add(new Levy { Description = "Excise", ChargePercentage = 10 });
            Fixture.Add(new LevySplit { LevyId = levy.Id, Description = "Excise share", ChartOfAccountId = exciseDuty.Id, Percentage = 60m });
            Fixture.Add(new LevySplit { LevyId = levy.Id, Description = "Stamp share", ChartOfAccountId = stampDuty.Id, Percentage = 40m });

            var revenueTax = service.AddNewRevenueTax(new RevenueTaxDTO { Description = "VAT", TaxRate = 16 }, new List<LevyDTO> { new LevyDTO { Id = levy.Id } }, Fixture.ServiceHeader);

            // The value 116 is passed as tax-inclusive with a 16 percent rate.
            var taxes = service.ComputeWithholdingTaxes(revenueTax.Id, 116m, true, exciseDuty.Id, 21010, "Excise duty payable", Fixture.ServiceHeader);

            // 116 including 16 percent tax leaves a base of 100. The 10 percent levy on that is
            // 10, which splits into 6 and 4.
            Assert.Equal(new[] { 4m, 6m }, taxes.Select(t => t.Amount).OrderBy(a => a));
            // The 40 percent share, 4, must be credited to the stamp duty account.
            Assert.Contains(taxes, t => t.CreditGLAccountId == stampDuty.Id && t.Amount == 4m);
        }

        [Fact]
        public void NoTaxesAreWithheldFromATaxExclusiveValue()
        {
            var service = Fixture.Resolve<IRevenueTaxAppService>();
            var revenueTax = service.AddNewRevenueTax(new RevenueTaxDTO { Description = "Exempt", TaxRate = 16 }, Fixture.ServiceHeader);

            // The same 116 passed with the flag false is expected to produce an empty list.
            Assert.Empty(service.ComputeWithholdingTaxes(revenueTax.Id, 116m, false, revenueTax.Id, 0, null, Fixture.ServiceHeader));
        }
    }
}
