/*
 * Exercises the general ledger service and its journal entries through services resolved from the
 * test fixture. Each test works on a fresh ledger made by AddLedger. The tests check numbering and
 * a single audit, posting to an account and its contra, cost centers kept when entries are
 * replaced, and the import's record-width check. They also check that authorization needs entries
 * matching the ledger's total and that an authorized ledger is no longer edited.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class GeneralLedgerTests
    {
        /// <summary>
        /// Branch and posting period are fresh random Guids, so only the total and the remarks are
        /// chosen by the caller.
        /// </summary>
        private static GeneralLedgerDTO AddLedger(decimal totalValue)
        {
            return Fixture.Resolve<IGeneralLedgerAppService>().AddNewGeneralLedger(new GeneralLedgerDTO { BranchId = Guid.NewGuid(), PostingPeriodId = Guid.NewGuid(), TotalValue = totalValue, Remarks = "Accruals" }, Fixture.ServiceHeader);
        }

        [Fact]
        public void LedgersAreNumberedInTurnAndAuditedOnce()
        {
            var service = Fixture.Resolve<IGeneralLedgerAppService>();

            var first = AddLedger(100m);
            var second = AddLedger(200m);

            // Consecutive adds must get ledger numbers one apart, and a new ledger starts as
            // Pending.
            Assert.Equal(first.LedgerNumber + 1, second.LedgerNumber);
            Assert.Equal((int)GeneralLedgerStatus.Pending, second.Status);
            Assert.True(service.AuditGeneralLedger(second, (int)GeneralLedgerAuthOption.Post, Fixture.ServiceHeader));
            // A second audit is refused, even with a different option, and the status stays
            // Verified from the first audit.
            Assert.False(service.AuditGeneralLedger(second, (int)GeneralLedgerAuthOption.Reject, Fixture.ServiceHeader));
            Assert.Equal((int)GeneralLedgerStatus.Verified, service.FindGeneralLedger(second.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void PostedEntryCreditsItsAccountAndDebitsTheContraOnce()
        {
            var service = Fixture.Resolve<IGeneralLedgerAppService>();
            var accrued = Seed.ChartOfAccount("Accrued expenses", 22100);
            var rent = Seed.ChartOfAccount("Rent", 61100);

            var entry = service.AddNewGeneralLedgerEntry(new GeneralLedgerEntryDTO { GeneralLedgerId = AddLedger(750m).Id, BranchId = Guid.NewGuid(), ChartOfAccountId = accrued.Id, ContraChartOfAccountId = rent.Id, PrimaryDescription = "Rent accrual", Reference = "R1", Amount = 750m, ValueDate = DateTime.Today }, Fixture.ServiceHeader);

            // Posting succeeds once, and posting the same entry a second time returns false.
            Assert.True(service.PostGeneralLedgerEntry(entry.Id, 0, Fixture.ServiceHeader));
            Assert.False(service.PostGeneralLedgerEntry(entry.Id, 0, Fixture.ServiceHeader));

            var journalEntries = Fixture.Resolve<IJournalEntryAppService>();
            // The account's balance carried forward is +750 and the contra's is -750. The refused
            // second post doubles neither.
            Assert.Equal(750m, journalEntries.FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(accrued.Id, DateTime.Today, DateTime.Today, null, 0, 0, false, Fixture.ServiceHeader).BalanceCarriedForward);
            Assert.Equal(-750m, journalEntries.FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(rent.Id, DateTime.Today, DateTime.Today, null, 0, 0, false, Fixture.ServiceHeader).BalanceCarriedForward);
            // Filtering the rent account by the description text yields exactly one line, and it
            // carries the entry's description and value date.
            var line = journalEntries.FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(rent.Id, DateTime.Today, DateTime.Today, "Rent accrual", 0, 0, false, Fixture.ServiceHeader).PageCollection.Single();
            Assert.Equal(new object[] { "Rent accrual", DateTime.Today }, new object[] { line.JournalPrimaryDescription, line.JournalValueDate });
        }

        [Fact]
        public void ReplacedEntriesKeepTheirCostCenters()
        {
            var service = Fixture.Resolve<IGeneralLedgerAppService>();
            var ledger = AddLedger(300m);
            var costCenterId = Guid.NewGuid();
            var contraCostCenterId = Guid.NewGuid();

            // The ledger's entries are replaced by this one-entry list. Its cost center and contra
            // cost center must survive the replacement.
            Assert.True(service.UpdateGeneralLedgerEntries(ledger.Id, new List<GeneralLedgerEntryDTO> { new GeneralLedgerEntryDTO { BranchId = Guid.NewGuid(), ChartOfAccountId = Guid.NewGuid(), ContraChartOfAccountId = Guid.NewGuid(), CostCenterId = costCenterId, ContraCostCenterId = contraCostCenterId, PrimaryDescription = "Stationery", Reference = "S1", Amount = 300m, ValueDate = DateTime.Today } }, Fixture.ServiceHeader));

            var entry = service.FindGeneralLedgerEntriesByGeneralLedgerId(ledger.Id, Fixture.ServiceHeader).Single();
            Assert.Equal(new Guid?[] { costCenterId, contraCostCenterId }, new[] { entry.CostCenterId, entry.ContraCostCenterId });
        }

        [Fact]
        public void ImportOfARecordWithoutEighteenValuesIsRefused()
        {
            var ledger = AddLedger(10m);
            // The test writes the file into the broker's upload directory under a name taken from
            // the ledger id, then passes that name to the import.
            var directory = Fixture.Resolve<IServiceBrokerConfigOptions>().GetServiceBrokerSettings(Fixture.ServiceHeader).FileUploadDirectory;
            var fileName = ledger.Id.ToString("N") + ".csv";
            Directory.CreateDirectory(directory);
            // The header and the single record have three values each. A record needs 18, so
            // parsing must throw.
            File.WriteAllText(Path.Combine(directory, fileName), "BranchCode,EntryType,ContraCode\n1,1,22100\n");

            var exception = Assert.Throws<InvalidOperationException>(() => Fixture.Resolve<IGeneralLedgerAppService>().ParseGeneralLedgerImport(ledger.Id, fileName, Fixture.ServiceHeader));

            // The message reports both counts: 3 values found against the 18 expected.
            Assert.Contains("found 3 value(s) against the 18 expected", exception.Message);
        }

        [Fact]
        public void LedgerWhoseEntriesFallShortOfItsTotalIsNotAuthorized()
        {
            var service = Fixture.Resolve<IGeneralLedgerAppService>();
            var ledger = AddLedger(100m);

            Assert.True(service.AuditGeneralLedger(ledger, (int)GeneralLedgerAuthOption.Post, Fixture.ServiceHeader));
            // The ledger's total is 100 but it has no entries, so entries summing to 0 fall short.
            // Authorization returns false even after a passed audit.
            Assert.False(service.AuthorizeGeneralLedger(ledger, (int)GeneralLedgerAuthOption.Post, 0, Fixture.ServiceHeader));
        }

        [Fact]
        public void AuthorizedLedgerIsNotEdited()
        {
            var service = Fixture.Resolve<IGeneralLedgerAppService>();
            // A zero total with no entries matches, so this ledger can be both audited and
            // authorized.
            var ledger = AddLedger(0m);

            Assert.True(service.AuditGeneralLedger(ledger, (int)GeneralLedgerAuthOption.Post, Fixture.ServiceHeader));
            Assert.True(service.AuthorizeGeneralLedger(ledger, (int)GeneralLedgerAuthOption.Post, 0, Fixture.ServiceHeader));
            // Once the ledger is authorized, an update returns false and the stored status stays
            // Authorized.
            Assert.False(service.UpdateGeneralLedger(ledger, Fixture.ServiceHeader));
            Assert.Equal((int)GeneralLedgerStatus.Authorized, service.FindGeneralLedger(ledger.Id, Fixture.ServiceHeader).Status);
        }
    }
}
