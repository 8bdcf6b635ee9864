/*
 * Exercises the pay-to-FOSA event service end to end through the shared Fixture container: an
 * event is added, given apportionment entries, reconciled and then posted. Each test then checks
 * the stored event, its entries or the general ledger. The tests keep that order, since
 * reconciliation is what assigns the settlement account and posting follows it. Every test builds
 * its own event through NewEvent, so the unique transaction id keeps events apart while the seeded
 * branch and accounts are shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class PayToFosaEventTests
    {
        // The seeded FOSA settlement account, which the seeded system G/L account mapping names.
        private static readonly Guid SettlementAccountId = Seeded.Id(2020);

        /// <summary>
        /// Builds a 1000 event dated today with a fresh 32-digit hex transaction id from Guid
        /// format N. BranchId is left unset; the tests that verify or post set the seeded branch
        /// themselves.
        /// </summary>
        private static PayToFosaEventDTO NewEvent()
        {
            return new PayToFosaEventDTO { TransactionId = Guid.NewGuid().ToString("N"), TransactionDate = DateTime.Today, PostingDate = DateTime.Today, ThirdPartyValueDate = DateTime.Today, Amount = 1000m, EventType = (int)PayToFosaEventType.BankToBankReconciliation, PaymentRef = "PAY-1" };
        }

        [Fact]
        public async Task ReconciledEventTakesTheSettlementAccountAndKeepsItsEntries()
        {
            var service = Fixture.Resolve<IPayToFosaEventAppService>();

            var added = await service.AddNewPayToFosaEventAsync(NewEvent(), Fixture.ServiceHeader);
            // One entry apportions the full 1000 to the settlement account and carries a random
            // customer account id, which the assertions below expect to be cleared.
            await service.AddNewPayToFosaEventEntryAsync(new PayToFosaEventEntryDTO { PayToFosaEventId = added.Id, Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = SettlementAccountId, CustomerAccountId = Guid.NewGuid(), ApportionedAmount = 1000m }, Fixture.ServiceHeader);

            Assert.True(await service.ReconcilePayToFosaEventAsync(added, Fixture.ServiceHeader));

            var reconciled = await service.FindPayToFosaEventAsync(added.Id, Fixture.ServiceHeader);
            Assert.Equal((int)PayToFosaEventStatus.Reconciled, reconciled.Status);
            // Reconciliation writes the seeded settlement account onto the event itself.
            Assert.Equal(SettlementAccountId, reconciled.ChartOfAccountId);
            // For an InternalAccount apportion the entry survives reconciliation, but its
            // CustomerAccountId comes back null.
            Assert.Null((await service.FindPayToFosaEventEntriesByPayToFosaEventIdAsync(added.Id, Fixture.ServiceHeader)).Single().CustomerAccountId);

            // Once the event is reconciled its entry collection can no longer be replaced; even an
            // empty list is refused.
            await Assert.ThrowsAsync<InvalidOperationException>(() => service.UpdatePayToFosaEventEntryCollectionAsync(added.Id, new List<PayToFosaEventEntryDTO>(), Fixture.ServiceHeader));
        }

        [Fact]
        public async Task EventOfABranchWhoseCompanyDoesNotEnforceVerificationIsVerifiedOnEntry()
        {
            var payToFosaEvent = NewEvent();
            // Setting the seeded branch is what this test turns on, since per its name that
            // branch's company does not enforce verification.
            payToFosaEvent.BranchId = Seeded.BranchId;

            // Uses the overload that adds the event and its entries together; 600 plus 400 equals
            // the event's 1000, so the sum check exercised in the last test passes.
            var added = await Fixture.Resolve<IPayToFosaEventAppService>().AddNewPayToFosaEventAsync(payToFosaEvent, new List<PayToFosaEventEntryDTO> { new PayToFosaEventEntryDTO { Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = SettlementAccountId, ApportionedAmount = 600m }, new PayToFosaEventEntryDTO { Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = SettlementAccountId, ApportionedAmount = 400m } }, Fixture.ServiceHeader);

            var verified = await Fixture.Resolve<IPayToFosaEventAppService>().FindPayToFosaEventAsync(added.Id, Fixture.ServiceHeader);
            Assert.Equal((int)PayToFosaEventRecordStatus.Verified, verified.RecordStatus);
            // The exact remark string is asserted, so any change to its wording in the service
            // breaks this test.
            Assert.Equal("(Verification Bypassed)", verified.AuditRemarks);
        }

        [Fact]
        public async Task PostedEventMovesTheAmountFromSettlementToTheApportionedAccountOnce()
        {
            var service = Fixture.Resolve<IPayToFosaEventAppService>();
            // A fresh ledger account, so its balance for today reflects only this event's posting.
            var commissions = Seed.ChartOfAccount("Commissions received", 41100);
            var payToFosaEvent = NewEvent();
            payToFosaEvent.BranchId = Seeded.BranchId;

            var added = await service.AddNewPayToFosaEventAsync(payToFosaEvent, Fixture.ServiceHeader);
            await service.AddNewPayToFosaEventEntryAsync(new PayToFosaEventEntryDTO { PayToFosaEventId = added.Id, Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = commissions.Id, ApportionedAmount = 1000m }, Fixture.ServiceHeader);
            await service.ReconcilePayToFosaEventAsync(added, Fixture.ServiceHeader);

            // Posting is one-shot: the first call returns true and a repeat returns false instead
            // of posting again.
            Assert.True(await service.PostPayToFosaEventAsync(added.Id, 0, Fixture.ServiceHeader));
            Assert.False(await service.PostPayToFosaEventAsync(added.Id, 0, Fixture.ServiceHeader));

            // BalanceCarriedForward over today's range equals 1000, showing the apportioned amount
            // landed on the account once, not twice.
            Assert.Equal(1000m, Fixture.Resolve<IJournalEntryAppService>().FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(commissions.Id, DateTime.Today, DateTime.Today, null, 0, 0, false, Fixture.ServiceHeader).BalanceCarriedForward);
            // The single entry is marked Posted after the successful run.
            Assert.Equal((int)PayToFosaEventEntryStatus.Posted, (await service.FindPayToFosaEventEntriesByPayToFosaEventIdAsync(added.Id, Fixture.ServiceHeader)).Single().Status);
        }

        [Fact]
        public async Task EntryWithoutATargetAccountIsRejectedNotPosted()
        {
            var service = Fixture.Resolve<IPayToFosaEventAppService>();
            var payToFosaEvent = NewEvent();
            payToFosaEvent.BranchId = Seeded.BranchId;

            var added = await service.AddNewPayToFosaEventAsync(payToFosaEvent, Fixture.ServiceHeader);
            await service.AddNewPayToFosaEventEntryAsync(new PayToFosaEventEntryDTO { PayToFosaEventId = added.Id, Apportion = (int)ApportionTo.InternalAccount, ChartOfAccountId = Seed.ChartOfAccount("Sundry income", 41200).Id, ApportionedAmount = 600m }, Fixture.ServiceHeader);
            // The 600 entry has a real account while this 400 entry sets no ChartOfAccountId at
            // all.
            var untargeted = await service.AddNewPayToFosaEventEntryAsync(new PayToFosaEventEntryDTO { PayToFosaEventId = added.Id, Apportion = (int)ApportionTo.InternalAccount, ApportionedAmount = 400m }, Fixture.ServiceHeader);
            await service.ReconcilePayToFosaEventAsync(added, Fixture.ServiceHeader);

            // Posting still reports success although one of the two entries cannot be posted.
            Assert.True(await service.PostPayToFosaEventAsync(added.Id, 0, Fixture.ServiceHeader));

            var rejected = (await service.FindPayToFosaEventEntriesByPayToFosaEventIdAsync(added.Id, Fixture.ServiceHeader)).Single(e => e.Id == untargeted.Id);
            Assert.Equal((int)PayToFosaEventEntryStatus.Rejected, rejected.Status);
            // The rejected entry keeps this exact remark as its reason.
            Assert.Equal("Invalid Credit G/L Account Identifier", rejected.Remarks);
        }

        [Fact]
        public async Task ApportionmentsMustAddUpToTheAmount()
        {
            // One entry of 999 against the event's 1000 leaves a shortfall of 1, so the add is
            // refused.
            var entries = new List<PayToFosaEventEntryDTO> { new PayToFosaEventEntryDTO { Apportion = (int)ApportionTo.InternalAccount, ApportionedAmount = 999m } };

            await Assert.ThrowsAsync<InvalidOperationException>(() => Fixture.Resolve<IPayToFosaEventAppService>().AddNewPayToFosaEventAsync(NewEvent(), entries, Fixture.ServiceHeader));
        }
    }
}
