using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SystemGeneralLedgerAccountMappingAgg;
using Domain.MainBoundedContext.AdministrationModule.Aggregates.BranchAgg;
using Domain.MainBoundedContext.AggregatesModel.CompanyAggregate;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class PayToFosaEventTests
    {
        private static readonly Lazy<Guid> _settlementAccountId = new Lazy<Guid>(() =>
        {
            var settlement = Seed.ChartOfAccount("FOSA settlement", 13100);

            return Fixture.Add(new SystemGeneralLedgerAccountMapping { SystemGeneralLedgerAccountCode = (int)SystemGeneralLedgerAccountCode.FosaSettlementAccount, ChartOfAccountId = settlement.Id }).ChartOfAccountId;
        });

        private static Guid SettlementAccountId()
        {
            return _settlementAccountId.Value;
        }

        private static PayToFosaEventDTO NewEvent()
        {
            return new PayToFosaEventDTO { TransactionId = Guid.NewGuid().ToString("N"), TransactionDate = DateTime.Today, PostingDate = DateTime.Today, ThirdPartyValueDate = DateTime.Today, Amount = 1000m, EventType = (int)PayToFosaEventType.BankToBankReconciliation, PaymentRef = "PAY-1" };
        }

        [Fact]
        public async Task ReconciledEventTakesTheSettlementAccountAndKeepsItsEntries()
        {
            var service = Fixture.Resolve<IPayToFosaEventAppService>();
            var settlementId = SettlementAccountId();

            var added = await service.AddNewPayToFosaEventAsync(NewEvent(), Fixture.ServiceHeader);
            await service.AddNewPayToFosaEventEntryAsync(new PayToFosaEventEntryDTO { PayToFosaEventId = added.Id, Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = settlementId, CustomerAccountId = Guid.NewGuid(), ApportionedAmount = 1000m }, Fixture.ServiceHeader);

            Assert.True(await service.ReconcilePayToFosaEventAsync(added, Fixture.ServiceHeader));

            var reconciled = await service.FindPayToFosaEventAsync(added.Id, Fixture.ServiceHeader);
            Assert.Equal((int)PayToFosaEventStatus.Reconciled, reconciled.Status);
            Assert.Equal(settlementId, reconciled.ChartOfAccountId);
            Assert.Null((await service.FindPayToFosaEventEntriesByPayToFosaEventIdAsync(added.Id, Fixture.ServiceHeader)).Single().CustomerAccountId);

            await Assert.ThrowsAsync<InvalidOperationException>(() => service.UpdatePayToFosaEventEntryCollectionAsync(added.Id, new List<PayToFosaEventEntryDTO>(), Fixture.ServiceHeader));
        }

        [Fact]
        public async Task EventOfABranchWhoseCompanyDoesNotEnforceVerificationIsVerifiedOnEntry()
        {
            var settlementId = SettlementAccountId();
            var company = Fixture.Add(new Company { Description = "Society" });
            var branch = Fixture.Add(new Branch { Description = "Town", CompanyId = company.Id });
            var payToFosaEvent = NewEvent();
            payToFosaEvent.BranchId = branch.Id;

            var added = await Fixture.Resolve<IPayToFosaEventAppService>().AddNewPayToFosaEventAsync(payToFosaEvent, new List<PayToFosaEventEntryDTO> { new PayToFosaEventEntryDTO { Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = settlementId, ApportionedAmount = 600m }, new PayToFosaEventEntryDTO { Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = settlementId, ApportionedAmount = 400m } }, Fixture.ServiceHeader);

            var verified = await Fixture.Resolve<IPayToFosaEventAppService>().FindPayToFosaEventAsync(added.Id, Fixture.ServiceHeader);
            Assert.Equal((int)PayToFosaEventRecordStatus.Verified, verified.RecordStatus);
            Assert.Equal("(Verification Bypassed)", verified.AuditRemarks);
        }

        [Fact]
        public async Task PostedEventMovesTheAmountFromSettlementToTheApportionedAccountOnce()
        {
            var service = Fixture.Resolve<IPayToFosaEventAppService>();
            var settlementId = SettlementAccountId();
            var commissions = Seed.ChartOfAccount("Commissions received", 41100);
            var payToFosaEvent = NewEvent();
            payToFosaEvent.BranchId = Seed.Branch("Posting").Id;
            Seed.CurrentPostingPeriod();

            var added = await service.AddNewPayToFosaEventAsync(payToFosaEvent, Fixture.ServiceHeader);
            await service.AddNewPayToFosaEventEntryAsync(new PayToFosaEventEntryDTO { PayToFosaEventId = added.Id, Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = commissions.Id, ApportionedAmount = 1000m }, Fixture.ServiceHeader);
            await service.ReconcilePayToFosaEventAsync(added, Fixture.ServiceHeader);

            Assert.True(await service.PostPayToFosaEventAsync(added.Id, 0, Fixture.ServiceHeader));
            Assert.False(await service.PostPayToFosaEventAsync(added.Id, 0, Fixture.ServiceHeader));

            Assert.Equal(1000m, Fixture.Resolve<IJournalEntryAppService>().FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(commissions.Id, DateTime.Today, DateTime.Today, null, 0, 0, false, Fixture.ServiceHeader).BalanceCarriedForward);
            Assert.Equal((int)PayToFosaEventEntryStatus.Posted, (await service.FindPayToFosaEventEntriesByPayToFosaEventIdAsync(added.Id, Fixture.ServiceHeader)).Single().Status);
        }

        [Fact]
        public async Task ApportionmentsMustAddUpToTheAmount()
        {
            var entries = new List<PayToFosaEventEntryDTO> { new PayToFosaEventEntryDTO { Apportion = (int)ApportionTo.InternalAccount, ApportionedAmount = 999m } };

            await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IPayToFosaEventAppService>().AddNewPayToFosaEventAsync(NewEvent(), entries, Fixture.ServiceHeader));
        }
    }
}
