/*
 * Checks mobile-to-bank terminals and collections. A helper adds a terminal with one seeded
 * commission and reads it back by short code. The tests check the stored commission, the
 * sequential numbering of collections on a terminal, and the refusal of a second collection for
 * the same customer account. Short codes are random six-digit numbers so that each test gets its
 * own terminal.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Xunit;

namespace Tests.AccountsModule
{
    public class MobileToBankTests
    {
        /// <summary>
        /// Adds a terminal linked to the seeded commission and returns it as re-read by short code,
        /// so callers get its stored id.
        /// </summary>
        private static MobileToBankTerminalDTO AddTerminal(string shortCode)
        {
            var glAccount = Seed.ChartOfAccount("Mobile collections", 40100);

            var terminal = new MobileToBankTerminalDTO { ChartOfAccountId = glAccount.Id, Description = "Paybill " + shortCode, BusinessShortCode = shortCode };

            Assert.True(Fixture.Resolve<IMobileToBankTerminalAppService>().AddNewMobileToBankTerminal(terminal, new[] { new CommissionDTO { Id = Seeded.CommissionId } }.ToList(), Fixture.ServiceHeader));

            return Fixture.Resolve<IMobileToBankTerminalAppService>().FindMobileToBankTerminal(shortCode, Fixture.ServiceHeader);
        }

        [Fact]
        public void TerminalIsFoundByShortCodeWithItsCommissions()
        {
            var shortCode = new Random().Next(100000, 999999).ToString();

            var terminal = AddTerminal(shortCode);

            Assert.Equal("Paybill " + shortCode, terminal.Description);
            // The seeded commission is expected to carry a fixed charge of 50.
            Assert.Equal(50m, Fixture.Resolve<IMobileToBankTerminalAppService>().FindCommissions(terminal.Id, Fixture.ServiceHeader).Single().ChargeFixedAmount);
        }

        [Fact]
        public void CollectionsAreNumberedInTurnAndOnlyOneIsAllowedPerAccount()
        {
            var service = Fixture.Resolve<IMobileToBankCollectionAppService>();
            var terminal = AddTerminal(new Random().Next(100000, 999999).ToString());
            var customerAccountId = Guid.NewGuid();

            var first = service.AddNewMobileToBankCollection(new MobileToBankCollectionDTO { CustomerAccountId = customerAccountId, MobileToBankTerminalId = terminal.Id, Description = "School fees", AddressMobileLine = "0711000000" }, Fixture.ServiceHeader);
            // The second collection uses a different account, so only the numbering is under test
            // here. Its code is expected to be exactly one more than the first.
            var second = service.AddNewMobileToBankCollection(new MobileToBankCollectionDTO { CustomerAccountId = Guid.NewGuid(), MobileToBankTerminalId = terminal.Id, Description = "Rent" }, Fixture.ServiceHeader);

            Assert.Equal(first.Code + 1, second.Code);
            Assert.Equal(terminal.BusinessShortCode, service.FindMobileToBankCollection(first.Code, Fixture.ServiceHeader).MobileToBankTerminalBusinessShortCode);
            // Adding another collection for the first account throws, whatever terminal or
            // description is given.
            Assert.Throws<InvalidOperationException>(() => service.AddNewMobileToBankCollection(new MobileToBankCollectionDTO { CustomerAccountId = customerAccountId, MobileToBankTerminalId = terminal.Id, Description = "Again" }, Fixture.ServiceHeader));
        }
    }
}
