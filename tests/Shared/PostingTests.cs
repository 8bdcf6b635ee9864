/*
 * Checks journal posting end to end. A journal from JournalFactory gets its two legs from
 * PerformDoubleEntry, and BulkSave writes the journals. The tests then read the entries back
 * through the repository or through the balance and transaction value services. The first G/L
 * account passed to PerformDoubleEntry is credited with a positive amount and the second is
 * debited with a negative one. Each leg is tied to the customer account passed for its side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.Shared
{
    public class PostingTests
    {
        /// <summary>
        /// Saves a new chart of account with the given code and name; other test classes call it to
        /// get a fresh G/L account.
        /// </summary>
        internal static ChartOfAccount NewChartOfAccount(int accountCode, string accountName)
        {
            var chartOfAccount = new ChartOfAccount { AccountCode = accountCode, AccountName = accountName };

            Fixture.Add(chartOfAccount);

            return chartOfAccount;
        }

        private static Journal NewJournal(decimal amount)
        {
            // The posting period and branch ids are new random Guids, not the seeded ones.
            return JournalFactory.CreateJournal(null, Guid.NewGuid(), Guid.NewGuid(), null, amount, "Deposit", "Test", "REF", 0, (int)SystemTransactionCode.EmolumentBatch, DateTime.Today, Fixture.ServiceHeader);
        }

        /// <summary>
        /// A new savings account of the seeded member in the seeded savings product, whose G/L account is 2010.
        /// </summary>
        private static CustomerAccountDTO NewSavingsAccount()
        {
            return Fixture.Resolve<ICustomerAccountAppService>().AddNewCustomerAccount(new CustomerAccountDTO { CustomerId = Seeded.CustomerId, BranchId = Seeded.BranchId, CustomerAccountTypeProductCode = (int)ProductCode.Savings, CustomerAccountTypeTargetProductId = Seeded.SavingsProductId }, Fixture.ServiceHeader);
        }

        [Fact]
        public void DoubleEntryPostsBothSidesBalanced()
        {
            var cash = Seeded.Id(1010);
            var savings = Seeded.Id(2010);
            var customerAccountDTO = NewSavingsAccount();
            var service = Fixture.Resolve<IJournalEntryPostingService>();
            var journal = NewJournal(2500m);
            var rowCount = 0;

            // Credits savings and debits cash; only the credit leg carries the customer account.
            service.PerformDoubleEntry(journal, savings, cash, customerAccountDTO, null);
            // The callback reports the rows written, three in all for this journal and its
            // entries.
            service.BulkSave(Fixture.ServiceHeader, cb => rowCount = cb.RowCount, new List<Journal> { journal });

            List<JournalEntry> entries;
            // The repository is read inside a read-only context scope.
            using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
            {
                entries = Fixture.Resolve<IRepository<JournalEntry>>().AllMatching(new DirectSpecification<JournalEntry>(x => x.JournalId == journal.Id), Fixture.ServiceHeader);
            }

            Assert.Equal(3, rowCount);
            // The entries sum to zero: +2500 on the savings leg and −2500 on cash.
            Assert.Equal(0m, entries.Sum(x => x.Amount));
            Assert.Equal(2500m, entries.Single(x => x.ChartOfAccountId == savings && x.CustomerAccountId == customerAccountDTO.Id).Amount);
            Assert.Equal(-2500m, entries.Single(x => x.ChartOfAccountId == cash && x.CustomerAccountId == null).Amount);
        }

        [Fact]
        public void BalancesSumTheEntriesPostedToTheAccount()
        {
            var cash = Seeded.Id(1010);
            var savings = Seeded.Id(2010);
            var customerAccountDTO = NewSavingsAccount();
            var service = Fixture.Resolve<IJournalEntryPostingService>();

            var deposit = NewJournal(1000m);
            service.PerformDoubleEntry(deposit, savings, cash, customerAccountDTO, null);
            var withdrawal = NewJournal(300m);
            // The withdrawal swaps the sides, so the savings leg is −300 and the balance is 1000 −
            // 300 = 700.
            service.PerformDoubleEntry(withdrawal, cash, savings, customerAccountDTO, customerAccountDTO);
            service.BulkSave(Fixture.ServiceHeader, null, new List<Journal> { deposit, withdrawal });

            // The account is reloaded as a DTO, and FetchCustomerAccountBalances fills the
            // balances of that DTO in the list.
            var customerAccountDTOs = new List<CustomerAccountDTO> { Fixture.Resolve<ICustomerAccountAppService>().FindCustomerAccountDTO(customerAccountDTO.Id, Fixture.ServiceHeader) };
            Fixture.Resolve<ICustomerAccountAppService>().FetchCustomerAccountBalances(customerAccountDTOs, Fixture.ServiceHeader);

            Assert.Equal(savings, customerAccountDTOs[0].CustomerAccountTypeTargetProductChartOfAccountId);
            Assert.Equal(700m, customerAccountDTOs[0].BookBalance);
            Assert.Equal(700m, customerAccountDTOs[0].PrincipalBalance);
        }

        [Fact]
        public void ValueOfTransactionsDoneCountsTheProductLegOnly()
        {
            var customerAccountDTO = NewSavingsAccount();
            var service = Fixture.Resolve<IJournalEntryPostingService>();
            var journal = NewJournal(3000m);
            // Both legs carry the customer account, yet only the 2010 product leg counts, so the
            // value is 3000 rather than 6000 or 0.
            service.PerformDoubleEntry(journal, Seeded.Id(2010), Seeded.Id(1010), customerAccountDTO, customerAccountDTO);
            service.BulkSave(Fixture.ServiceHeader, null, new List<Journal> { journal });

            Assert.Equal(3000m, Fixture.Resolve<IJournalEntryAppService>().FindValueOfCustomerAccountTransactionsDone(customerAccountDTO, DateTime.Today, DateTime.Today, (int)SystemTransactionCode.EmolumentBatch, Fixture.ServiceHeader));
        }

        [Fact]
        public void BulkSaveReportsAFailureToItsCallback()
        {
            var journal = NewJournal(10m);
            var duplicate = NewJournal(10m);
            // Giving the second journal the first one's id makes the save fail.
            duplicate.ChangeCurrentIdentity(journal.Id);
            BulkCopyWrapper outcome = null;

            Fixture.Resolve<IJournalEntryPostingService>().BulkSave(Fixture.ServiceHeader, cb => outcome = cb, new List<Journal> { journal, duplicate });

            // The failure reaches the callback instead of being thrown, and no rows are counted.
            Assert.True(outcome.ExceptionRaised);
            Assert.Equal(0, outcome.RowCount);
        }
    }
}
