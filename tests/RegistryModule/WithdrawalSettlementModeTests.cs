/*
 * Checks settlement modes and which one is the default. The first test builds its own chart of
 * account, savings product and investment product, so it can see their codes and flags come back
 * on the mode. The second uses the seeded products and checks that the cached default follows each
 * change of default.
 */
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Xunit;

namespace Tests.RegistryModule
{
    public class WithdrawalSettlementModeTests
    {
        [Fact]
        public void ModeMadeDefaultIsFoundAsTheDefaultWithItsProducts()
        {
            var service = Fixture.Resolve<IWithdrawalSettlementModeAppService>();
            // Both products below hang off this one chart of account.
            var chartOfAccount = Fixture.Add(new ChartOfAccount { AccountName = "Member Deposits", AccountCode = 2100 });
            // PermitMultipleCustomerAccounts is set to true so that the mode's copy of the flag
            // can be checked.
            var savingsProduct = Fixture.Add(new SavingsProduct { Code = 11, Description = "Savings", ChartOfAccountId = chartOfAccount.Id, PermitMultipleCustomerAccounts = true });
            var investmentProduct = Fixture.Add(new InvestmentProduct { Code = 21, Description = "Shares", ChartOfAccountId = chartOfAccount.Id });

            var mode = service.AddNewWithdrawalSettlementMode(new WithdrawalSettlementModeDTO { Description = "Transfer to savings", SavingsProductId = savingsProduct.Id, ConsolidationInvestmentProductId = investmentProduct.Id, SuppressNettingOff = true }, Fixture.ServiceHeader);
            mode.IsDefault = true;
            // IsDefault takes effect only once the mode is sent back through the update.
            service.UpdateWithdrawalSettlementMode(mode, Fixture.ServiceHeader);

            var found = service.FindDefaultWithdrawalSettlementMode(Fixture.ServiceHeader);

            Assert.Equal(mode.Id, found.Id);
            // Codes 11 and 21 come from the two products, reached through the ids held on the
            // mode.
            Assert.Equal(11, found.SavingsProductCode);
            Assert.Equal(21, found.ConsolidationInvestmentProductCode);
            Assert.True(found.SavingsProductPermitMultipleCustomerAccounts);
            // The same mode must also be found by its savings product id.
            Assert.Equal(mode.Id, service.FindWithdrawalSettlementModeWithSavingsProductId(savingsProduct.Id, Fixture.ServiceHeader).Id);
        }

        [Fact]
        public void CachedDefaultFollowsTheModeLastMadeDefault()
        {
            var service = Fixture.Resolve<IWithdrawalSettlementModeAppService>();
            var first = service.AddNewWithdrawalSettlementMode(new WithdrawalSettlementModeDTO { Description = "Cheque", SavingsProductId = Seeded.SavingsProductId, ConsolidationInvestmentProductId = Seeded.InvestmentProductId }, Fixture.ServiceHeader);
            first.IsDefault = true;
            service.UpdateWithdrawalSettlementMode(first, Fixture.ServiceHeader);
            // The cached lookup must reflect the first update.
            Assert.Equal(first.Id, service.FindCachedDefaultWithdrawalSettlementMode(Fixture.ServiceHeader).Id);

            var second = service.AddNewWithdrawalSettlementMode(new WithdrawalSettlementModeDTO { Description = "Bank transfer", SavingsProductId = Seeded.SavingsProductId, ConsolidationInvestmentProductId = Seeded.InvestmentProductId }, Fixture.ServiceHeader);
            second.IsDefault = true;
            service.UpdateWithdrawalSettlementMode(second, Fixture.ServiceHeader);

            // After another mode is made default, the cached lookup must return the new one, not
            // the one it gave earlier.
            Assert.Equal(second.Id, service.FindCachedDefaultWithdrawalSettlementMode(Fixture.ServiceHeader).Id);
        }
    }
}
