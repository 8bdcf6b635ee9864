/*
 * Checks how percentage commissions become tariffs. Each test stores a commission and its splits
 * through NewCommission. It then asks ICommissionAppService for tariffs by commission list, by
 * loan product or by debit type, and compares the amounts. Each split becomes one tariff, and its
 * amount is the split's share of the charge. The charge is the percentage of the amount, limited
 * by the maximum charge where that is above zero; a maximum of zero leaves the charge uncapped in
 * these tests.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.DebitTypeAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.DebitTypeCommissionAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.Shared
{
    public class CommissionTests
    {
        /// <summary>
        /// Builds a percentage commission with one split per tuple (chart of account id, share in
        /// percent), saves it through the fixture and returns it. The splits point back at the
        /// commission's id, so the identity is generated before they are added.
        /// </summary>
        private static Commission NewCommission(decimal percentage, decimal maximumCharge, params Tuple<Guid, decimal>[] splits)
        {
            var commission = new Commission { Description = "Ledger Fee", ChargeType = (int)ChargeType.Percentage, ChargePercentage = percentage, MaximumCharge = maximumCharge };
            commission.GenerateNewIdentity();

            foreach (var split in splits)
                commission.CommissionSplits.Add(new CommissionSplit { CommissionId = commission.Id, ChartOfAccountId = split.Item1, Description = "Share", Percentage = split.Item2 });

            Fixture.Add(commission);

            return commission;
        }

        [Fact]
        public void TariffChargesThePercentageAndSharesItAmongTheSplits()
        {
            var income = PostingTests.NewChartOfAccount(4001, "Fee Income");
            var exciseDuty = PostingTests.NewChartOfAccount(4002, "Excise Duty");
            // 2% of 1000 is 20, and the 80% and 20% splits give the 16 and 4 asserted below.
            var commission = NewCommission(2m, 0m, Tuple.Create(income.Id, 80m), Tuple.Create(exciseDuty.Id, 20m));
            var debitAccountId = Guid.NewGuid();

            // Only the Id of the DTO is set, so the commission and its splits are looked up by
            // that id.
            var tariffs = Fixture.Resolve<ICommissionAppService>().ComputeTariffsByCommissions(new List<CommissionDTO> { new CommissionDTO { Id = commission.Id } }, 1000m, debitAccountId, 2001, "Savings Control", Fixture.ServiceHeader);

            Assert.Equal(2, tariffs.Count);
            Assert.Equal(16m, tariffs.Find(x => x.CreditGLAccountId == income.Id).Amount);
            Assert.Equal(4m, tariffs.Find(x => x.CreditGLAccountId == exciseDuty.Id).Amount);
            // Every tariff debits the account passed in and credits the split's own account, whose
            // code 4002 is carried into the tariff.
            Assert.All(tariffs, x => Assert.Equal(debitAccountId, x.DebitGLAccountId));
            Assert.Equal(4002, tariffs.Find(x => x.CreditGLAccountId == exciseDuty.Id).CreditGLAccountCode);
        }

        [Fact]
        public void TariffIsCappedByTheMaximumCharge()
        {
            var income = PostingTests.NewChartOfAccount(4003, "Fee Income");
            // 2% of 10000 would be 200, so the maximum charge of 50 applies.
            var commission = NewCommission(2m, 50m, Tuple.Create(income.Id, 100m));

            // The debit account code 0 and null name are accepted here.
            var tariffs = Fixture.Resolve<ICommissionAppService>().ComputeTariffsByCommissions(new List<CommissionDTO> { new CommissionDTO { Id = commission.Id } }, 10000m, Guid.NewGuid(), 0, null, Fixture.ServiceHeader);

            Assert.Equal(50m, Assert.Single(tariffs).Amount);
        }

        [Fact]
        public void SeededServiceFeeIsTheLoanProductsAndTheDebitTypesTariff()
        {
            var service = Fixture.Resolve<ICommissionAppService>();

            // Both figures come from the seeded loan product and debit type, and each yields a
            // single tariff of 50.
            Assert.Equal(50m, Assert.Single(service.ComputeTariffsByLoanProduct(Seeded.LoanProductId, (int)KnownChargeType.LoanProductServiceFeeCharge, (int)KnownChargeSection.LoanProduct, 12000m, Seeded.Id(1010), 1010, "Cash at Bank", Fixture.ServiceHeader)).Amount);
            Assert.Equal(50m, Assert.Single(service.ComputeTariffsByDebitType(Seeded.DebitTypeId, 1000m, 1d, new CustomerAccountDTO { CustomerAccountTypeTargetProductChartOfAccountId = Seeded.Id(2010) }, Fixture.ServiceHeader)).Amount);
        }

        [Fact]
        public void DebitTypeTariffChargesItsLinkedCommissionTimesTheMultiplier()
        {
            var commission = NewCommission(2m, 0m, Tuple.Create(PostingTests.NewChartOfAccount(4004, "Ledger Fee Income").Id, 100m));
            var debitType = Fixture.Add(new DebitType { Description = "Ledger Fee" });
            // The DebitTypeCommission row links the debit type to the commission that the tariff
            // is computed from.
            Fixture.Add(new DebitTypeCommission { DebitTypeId = debitType.Id, CommissionId = commission.Id });

            // 2% of 1000 is 20, and times the multiplier 2 that gives 40.
            var tariffs = Fixture.Resolve<ICommissionAppService>().ComputeTariffsByDebitType(debitType.Id, 1000m, 2d, new CustomerAccountDTO { CustomerAccountTypeTargetProductChartOfAccountId = Guid.NewGuid() }, Fixture.ServiceHeader);

            Assert.Equal(40m, Assert.Single(tariffs).Amount);
        }
    }
}
