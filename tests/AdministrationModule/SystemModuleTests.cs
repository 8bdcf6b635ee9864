/*
 * Checks the system module service. A new module is listed among the active codes until a toggle
 * locks it. A toggle skips an entry whose id matches no stored module and still toggles the rest.
 * A code already in use is refused on add by returning null, and on update by throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Xunit;

namespace Tests.AdministrationModule
{
    public class SystemModuleTests
    {
        [Fact]
        public async Task ToggledModuleLeavesTheActiveCodes()
        {
            var service = Fixture.Resolve<ISystemModuleAppService>();
            // Codes are at least 1000, so code - 1 in DuplicateCodeIsRefused stays positive.
            var code = new Random().Next(1000, int.MaxValue);

            var added = await service.AddNewSystemModuleAsync(new SystemModuleDTO { Code = code, Description = "Payroll" }, Fixture.ServiceHeader);
            Assert.Contains(code, await service.FindActiveSystemModuleCodesAsync(Fixture.ServiceHeader));

            // The module was added unlocked, so toggling it must lock it and drop its code from
            // the active list.
            await service.ToggleSystemModules(new List<SystemModuleDTO> { added }, Fixture.ServiceHeader);

            Assert.True((await service.FindSystemModuleAsync(code, Fixture.ServiceHeader)).IsLocked);
            Assert.DoesNotContain(code, await service.FindActiveSystemModuleCodesAsync(Fixture.ServiceHeader));
        }

        [Fact]
        public async Task ToggleSkipsAModuleThatIsNoLongerStored()
        {
            var service = Fixture.Resolve<ISystemModuleAppService>();
            var code = new Random().Next(1000, int.MaxValue);
            var added = await service.AddNewSystemModuleAsync(new SystemModuleDTO { Code = code, Description = "Dividends" }, Fixture.ServiceHeader);

            // The first entry has a fresh id with no stored row. The call still returns true, and
            // the stored module after it is locked.
            Assert.True(await service.ToggleSystemModules(new List<SystemModuleDTO> { new SystemModuleDTO { Id = Guid.NewGuid() }, added }, Fixture.ServiceHeader));
            Assert.True((await service.FindSystemModuleAsync(code, Fixture.ServiceHeader)).IsLocked);
        }

        [Fact]
        public async Task DuplicateCodeIsRefused()
        {
            var service = Fixture.Resolve<ISystemModuleAppService>();
            var code = new Random().Next(1000, int.MaxValue);
            await service.AddNewSystemModuleAsync(new SystemModuleDTO { Code = code, Description = "Treasury" }, Fixture.ServiceHeader);
            var other = await service.AddNewSystemModuleAsync(new SystemModuleDTO { Code = code - 1, Description = "Other" }, Fixture.ServiceHeader);

            // Adding with a code already in use returns null instead of throwing.
            Assert.Null(await service.AddNewSystemModuleAsync(new SystemModuleDTO { Code = code, Description = "Again" }, Fixture.ServiceHeader));
            other.Code = code;
            // Changing the other module's code to the taken one must throw on update.
            await Assert.ThrowsAsync<InvalidOperationException>(() => service.UpdateSystemModuleAsync(other, Fixture.ServiceHeader));
        }
    }
}
