/*
 * Covers customer account balance spools: adding a spool and finding it by reference, posting a
 * spool entry that records a monthly balance statistic, and unposting then reposting an entry.
 * Entries are made with the domain factory, given Pending status and saved through the fixture, so
 * the tests can post them by id. The posted figures are read back from the entry summary DTO and
 * its constituents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class CustomerAccountBalanceSpoolTests
    {
        [Fact]
        public void AddedSpoolIsFoundByReferenceWithItsStatistic()
        {
            var service = Fixture.Resolve<ICustomerAccountBalanceSpoolAppService>();
            var reference = Guid.NewGuid().ToString("N");

            // A random reference keeps the search below from matching spools from other runs.
            service.AddNewCustomerAccountBalanceSpool(new CustomerAccountBalanceSpoolDTO { PostingPeriodId = Seed.PostingPeriod("Spooling").Id, Statistic = (int)CustomerAccountBalanceStatistic.EndOfMonth, DurationStartDate = DateTime.Today.AddMonths(-1), DurationEndDate = DateTime.Today, Reference = reference }, Fixture.ServiceHeader);

            var spool = service.FindCustomerAccountBalanceSpools(DateTime.Today, DateTime.Today.AddDays(1), reference, 0, 10, Fixture.ServiceHeader).PageCollection.Single();

            // The statistic is expected to come back with a spaced, readable description of the
            // enum value.
            Assert.Equal("End Of Month", spool.StatisticDescription);
        }

        [Fact]
        public void PostedEntryHoldsTheMonthsHighestDayBalanceOnce()
        {
            var service = Fixture.Resolve<ICustomerAccountBalanceSpoolAppService>();
            var customerAccount = Seed.CustomerAccount("Spooled");
            var savings = Seed.ChartOfAccount("Savings deposits", 20100);
            var firstOfMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);

            var posting = Fixture.Resolve<IJournalEntryPostingService>();
            var journals = new List<Journal>();
            // Two deposits of 500 and 300 on today's date are posted as single entries to the
            // account against the savings GL. This gives a day balance of 800.
            foreach (var amount in new[] { 500m, 300m })
            {
                var journal = JournalFactory.CreateJournal(null, Guid.NewGuid(), customerAccount.BranchId, null, amount, "Deposit", null, null, 0, 0, DateTime.Today, Fixture.ServiceHeader);
                posting.PerformSingleEntry(journal, savings.Id, customerAccount.Id, amount);
                journals.Add(journal);
            }
            // Both journals are saved in one bulk call before the spool is created.
            posting.BulkSave(Fixture.ServiceHeader, null, journals);

            // The window runs from the first of the month through tomorrow, so today's 800 balance
            // falls inside it.
            var spool = service.AddNewCustomerAccountBalanceSpool(new CustomerAccountBalanceSpoolDTO { PostingPeriodId = Seed.PostingPeriod("Spooling").Id, Statistic = (int)CustomerAccountBalanceStatistic.MaxDayBalance, DurationStartDate = firstOfMonth, DurationEndDate = DateTime.Today.AddDays(1), Reference = "Max" }, Fixture.ServiceHeader);
            var entry = CustomerAccountBalanceSpoolEntryFactory.CreateCustomerAccountBalanceSpoolEntry(spool.Id, customerAccount.Id);
            entry.Status = (byte)CustomerAccountBalanceSpoolEntryStatus.Pending;
            Fixture.Add(entry);

            Assert.True(service.PostCustomerAccountBalanceSpoolEntry(entry.Id, Fixture.ServiceHeader));
            // A second post of the same entry returns false, so the balance is recorded once.
            Assert.False(service.PostCustomerAccountBalanceSpoolEntry(entry.Id, Fixture.ServiceHeader));

            var posted = service.FindCustomerAccountBalanceSpoolEntrySummary(entry.Id, Fixture.ServiceHeader);
            // The summary has one property per month. The current month's enum name picks the
            // property, and reflection reads its value.
            var monthBalance = (decimal)typeof(CustomerAccountBalanceSpoolEntrySummaryDTO).GetProperty(((Month)DateTime.Today.Month).ToString()).GetValue(posted);

            // 800 is 500 plus 300 on the same day, the highest day balance in the month. After
            // posting, the entry is expected to be queued.
            Assert.Equal(800m, monthBalance);
            Assert.Equal((int)CustomerAccountBalanceSpoolEntryStatus.Queued, posted.Status);
        }

        [Fact]
        public void RepostedEntryKeepsOneRowADay()
        {
            var service = Fixture.Resolve<ICustomerAccountBalanceSpoolAppService>();
            // From two days ago through today is three calendar days under the end-of-day
            // statistic.
            var spool = service.AddNewCustomerAccountBalanceSpool(new CustomerAccountBalanceSpoolDTO { PostingPeriodId = Seed.PostingPeriod("Spooling").Id, Statistic = (int)CustomerAccountBalanceStatistic.EndOfDay, DurationStartDate = DateTime.Today.AddDays(-2), DurationEndDate = DateTime.Today, Reference = "Daily" }, Fixture.ServiceHeader);
            var entry = CustomerAccountBalanceSpoolEntryFactory.CreateCustomerAccountBalanceSpoolEntry(spool.Id, Seed.CustomerAccount("Respooled").Id);
            entry.Status = (byte)CustomerAccountBalanceSpoolEntryStatus.Pending;
            Fixture.Add(entry);

            Assert.True(service.PostCustomerAccountBalanceSpoolEntry(entry.Id, Fixture.ServiceHeader));
            Assert.True(service.UnPostCustomerAccountBalanceSpoolEntry(entry.Id, Fixture.ServiceHeader));
            Assert.True(service.PostCustomerAccountBalanceSpoolEntry(entry.Id, Fixture.ServiceHeader));

            // After post, unpost and post again, there are still three constituents, one for each
            // day, rather than six.
            Assert.Equal(3, service.FindCustomerAccountBalanceSpoolEntryConstituents(entry.Id, 0, 100, Fixture.ServiceHeader).ItemsCount);
        }
    }
}
