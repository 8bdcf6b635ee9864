/*
 * Exercises the bank reconciliation period service. A new period starts Prepared and can be closed
 * only once, and a bank charge added as a reconciliation entry reaches the bank account's ledger
 * as already reconciled. The ForBankReconciliation statement leaves reconciled lines out while
 * still counting them in the balance. Discrepancies can be marked reconciled one by one. Each test
 * seeds a bank account of its own through Seed.ChartOfAccount and opens a period on it with
 * AddPeriod.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class BankReconciliationPeriodTests
    {
        /// <summary>
        /// The period spans the last 30 days up to today, with a stated bank balance of 10000.
        /// </summary>
        private static BankReconciliationPeriodDTO AddPeriod(Guid chartOfAccountId)
        {
            return Fixture.Resolve<IBankReconciliationPeriodAppService>().AddNewBankReconciliationPeriod(new BankReconciliationPeriodDTO { ChartOfAccountId = chartOfAccountId, DurationStartDate = DateTime.Today.AddDays(-30), DurationEndDate = DateTime.Today, BankAccountNumber = "0123456789", BankAccountBalance = 10000m }, Fixture.ServiceHeader);
        }

        [Fact]
        public void PreparedPeriodClosesOnlyOnce()
        {
            var service = Fixture.Resolve<IBankReconciliationPeriodAppService>();
            var period = AddPeriod(Seed.ChartOfAccount("Bank - current", 10110).Id);

            Assert.Equal((int)BankReconciliationPeriodStatus.Prepared, period.Status);
            // Closing a Prepared period succeeds, and any later call, here to unclose, is refused.
            Assert.True(service.CloseBankReconciliationPeriod(period, (int)BankReconciliationPeriodAuthOption.Close, 0, Fixture.ServiceHeader));
            Assert.False(service.CloseBankReconciliationPeriod(period, (int)BankReconciliationPeriodAuthOption.UnClose, 0, Fixture.ServiceHeader));
            // The status stays CloseAuthorized after the refused unclose.
            Assert.Equal((int)BankReconciliationPeriodStatus.CloseAuthorized, service.FindBankReconciliationPeriod(period.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void BankChargeIsPostedToTheBankAccountAsAReconciledEntry()
        {
            var service = Fixture.Resolve<IBankReconciliationPeriodAppService>();
            var bank = Seed.ChartOfAccount("Bank - savings", 10120);
            var charges = Seed.ChartOfAccount("Bank charges", 60110);
            var period = AddPeriod(bank.Id);

            // The charge of 50 is set against the bank charges account and recorded as a
            // reconciliation entry of this period.
            Assert.True(service.AddNewBankReconciliationEntry(new BankReconciliationEntryDTO { BankReconciliationPeriodId = period.Id, JournalEntryJournalPostingPeriodId = Guid.NewGuid(), JournalEntryJournalBranchId = Guid.NewGuid(), JournalEntryChartOfAccountId = charges.Id, JournalEntryAmount = 50m, AdjustmentType = (int)BankReconciliationAdjustmentType.Charge, Remarks = "Ledger fees" }, Fixture.ServiceHeader));

            // This reads the bank account's statement over the period's own dates.
            var statement = Fixture.Resolve<IJournalEntryAppService>().FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(bank.Id, period.DurationStartDate, period.DurationEndDate, null, 0, 0, true, Fixture.ServiceHeader);

            // The charge shows up as the one and only line on the bank account.
            Assert.Equal(50m, statement.PageCollection.Single().Amount);
            // The service returns null when the period has no unreconciled entry left, and the
            // charge is not counted among them.
            Assert.Null(service.FindUnreconciledBankReconciliationEntries(period.Id, Fixture.ServiceHeader));
        }

        [Fact]
        public void StatementForBankReconciliationLeavesOutReconciledEntries()
        {
            var bank = Seed.ChartOfAccount("Bank - call", 10140);
            var charges = Seed.ChartOfAccount("Call charges", 60120);
            var period = AddPeriod(bank.Id);
            // A cheque deposit of 700 is journaled to the bank account against the charges
            // account, outside the reconciliation entries.
            var deposit = JournalFactory.CreateJournal(null, Guid.NewGuid(), Guid.NewGuid(), null, 700m, "Cheque deposit", null, "CHQ-7", 0, 0, null, Fixture.ServiceHeader);
            Fixture.Add(JournalEntryFactory.CreateJournalEntry(deposit, bank.Id, charges.Id, null, 700m));
            // The 50 charge is then added as a reconciliation entry, so it counts as reconciled.
            Fixture.Resolve<IBankReconciliationPeriodAppService>().AddNewBankReconciliationEntry(new BankReconciliationEntryDTO { BankReconciliationPeriodId = period.Id, JournalEntryJournalPostingPeriodId = Guid.NewGuid(), JournalEntryJournalBranchId = Guid.NewGuid(), JournalEntryChartOfAccountId = charges.Id, JournalEntryAmount = 50m, AdjustmentType = (int)BankReconciliationAdjustmentType.Charge }, Fixture.ServiceHeader);

            // Filtered ForBankReconciliation, the statement lists only lines still to be
            // reconciled.
            var statement = Fixture.Resolve<IJournalEntryAppService>().FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(bank.Id, period.DurationStartDate, period.DurationEndDate, null, (int)GeneralLedgerTransactionFilter.WithinDurationPeriodFrom, (int)GeneralLedgerTransactionStatus.ForBankReconciliation, false, Fixture.ServiceHeader);

            // Only the 700 deposit is listed.
            Assert.Equal(700m, statement.PageCollection.Single().Amount);
            // The balance is 700 + 50 = 750: the reconciled charge is left out of the lines but
            // not out of the balance.
            Assert.Equal(750m, statement.BalanceCarriedForward);
        }

        [Fact]
        public void ReconciledDiscrepanciesLeaveTheUnreconciledOnes()
        {
            var service = Fixture.Resolve<IBankReconciliationPeriodAppService>();
            var period = AddPeriod(Seed.ChartOfAccount("Bank - fixed", 10130).Id);

            // Two discrepancies are added, a 50 charge and a 20 interest item; they are told apart
            // by amount below.
            service.AddNewBankReconciliationDiscrepancy(new BankReconciliationDiscrepancyDTO { BankReconciliationPeriodId = period.Id, AdjustmentType = (int)BankReconciliationAdjustmentType.Charge, Amount = 50m, ValueDate = DateTime.Today }, Fixture.ServiceHeader);
            service.AddNewBankReconciliationDiscrepancy(new BankReconciliationDiscrepancyDTO { BankReconciliationPeriodId = period.Id, AdjustmentType = (int)BankReconciliationAdjustmentType.Interest, Amount = 20m, ValueDate = DateTime.Today }, Fixture.ServiceHeader);

            var interest = service.FindBankReconciliationDiscrepancies(period.Id, Fixture.ServiceHeader).Where(d => d.Amount == 20m).ToList();
            // Only the 20 interest discrepancy is marked Reconciled.
            Assert.True(service.UpdateBankReconciliationDiscrepancies(interest, (int)BankReconciliationDiscrepancyStatus.Reconciled, Fixture.ServiceHeader));

            // The 50 charge alone is left unreconciled.
            Assert.Equal(50m, service.FindUnreconciledBankReconciliationDiscrepancies(period.Id, Fixture.ServiceHeader).Single().Amount);
        }
    }
}
