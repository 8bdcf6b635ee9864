/*
 * Exercises the accrued interest batch service end to end. A batch must be audited before it is
 * authorized, and an approved batch sends its entries to the queue for posting. An entry posts to
 * the ledger only once, and an entry whose savings product lacks interest G/L accounts is deferred
 * and can be unposted. Each test builds its own batch through AddBatch and its own entries through
 * AddEntry, so no test reuses another's batch or entry.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SavingsProductAgg;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.AccountsModule
{
    public class AccruedInterestBatchTests
    {
        /// <summary>
        /// A batch refers to a customer account balance spool, so one is added first, covering the
        /// last month up to today. The batch's branch is a fresh Guid.
        /// </summary>
        private static AccruedInterestBatchDTO AddBatch()
        {
            var spool = Fixture.Resolve<ICustomerAccountBalanceSpoolAppService>().AddNewCustomerAccountBalanceSpool(new CustomerAccountBalanceSpoolDTO { PostingPeriodId = Seed.PostingPeriod("Interest year").Id, Statistic = (int)CustomerAccountBalanceStatistic.AvgDayBalance, DurationStartDate = DateTime.Today.AddMonths(-1), DurationEndDate = DateTime.Today, Reference = "Interest" }, Fixture.ServiceHeader);

            return Fixture.Resolve<IAccruedInterestBatchAppService>().AddNewAccruedInterestBatch(new AccruedInterestBatchDTO { BranchId = Guid.NewGuid(), CustomerAccountBalanceSpoolId = spool.Id, Month = DateTime.Today.Month, Reference = "June interest" }, Fixture.ServiceHeader);
        }

        private static AccruedInterestBatchEntry AddEntry(Guid batchId, CustomerAccount customerAccount)
        {
            // Every entry carries 50, the amount the posting tests later find in the ledger and in
            // the batch total.
            var entry = AccruedInterestBatchEntryFactory.CreateAccruedInterestBatchEntry(batchId, customerAccount.Id, 50m);
            // Pending is set by hand: it is the status posting starts from and the status
            // unposting is expected to return to.
            entry.Status = (byte)BatchStatus.Pending;

            return Fixture.Add(entry);
        }

        [Fact]
        public void BatchIsAuditedBeforeItIsAuthorized()
        {
            var service = Fixture.Resolve<IAccruedInterestBatchAppService>();
            var batch = AddBatch();

            Assert.Equal((int)BatchStatus.Pending, batch.Status);
            // Authorizing a batch that is still Pending is refused, because the audit must come
            // first.
            Assert.False(service.AuthorizeAccruedInterestBatch(batch, (int)BatchAuthOption.Decline, Fixture.ServiceHeader));
            Assert.True(service.AuditAccruedInterestBatch(batch, (int)BatchAuthOption.Approve, Fixture.ServiceHeader));
            // A second audit is refused, since the first one has already moved the batch on.
            Assert.False(service.AuditAccruedInterestBatch(batch, (int)BatchAuthOption.Approve, Fixture.ServiceHeader));
            // Declining at authorization after a passed audit leaves the batch Rejected.
            Assert.True(service.AuthorizeAccruedInterestBatch(batch, (int)BatchAuthOption.Decline, Fixture.ServiceHeader));
            Assert.Equal((int)BatchStatus.Rejected, service.FindAccruedInterestBatch(batch.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void ApprovedBatchQueuesItsEntriesForPosting()
        {
            var service = Fixture.Resolve<IAccruedInterestBatchAppService>();
            var batch = AddBatch();
            var entry = AddEntry(batch.Id, Seed.CustomerAccount("Accruer"));
            // Each message sent to the queue is a file in this folder. The folder is created so
            // that listing it cannot fail, and the files already there are noted so that only
            // messages from this approval count.
            var queuePath = Fixture.Resolve<IServiceBrokerConfigOptions>().GetServiceBrokerSettings(Fixture.ServiceHeader).QueuePath;
            Directory.CreateDirectory(queuePath);
            var before = Directory.GetFiles(queuePath);

            Assert.True(service.AuditAccruedInterestBatch(batch, (int)BatchAuthOption.Approve, Fixture.ServiceHeader));
            Assert.True(service.AuthorizeAccruedInterestBatch(batch, (int)BatchAuthOption.Approve, Fixture.ServiceHeader));

            // One of the new message files must name the entry's Id.
            Assert.Contains(Directory.GetFiles(queuePath).Except(before), file => File.ReadAllText(file).Contains(entry.Id.ToString()));
        }

        [Fact]
        public void PostedEntryCreditsInterestPayableAgainstInterestExpenseOnce()
        {
            var service = Fixture.Resolve<IAccruedInterestBatchAppService>();
            var payable = Seed.ChartOfAccount("Interest payable", 23100);
            var expense = Seed.ChartOfAccount("Interest expense", 62100);
            // The product names both an interest payable and an interest expense account, which
            // its entries need in order to post.
            var product = Fixture.Add(new SavingsProduct { Description = "Ordinary savings", ChartOfAccountId = Seed.ChartOfAccount("Savings", 20200).Id, InterestPayableChartOfAccountId = payable.Id, InterestExpenseChartOfAccountId = expense.Id, AnnualPercentageYield = 6m });
            var holder = Seed.CustomerAccount("Saver");
            var customerAccount = Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(holder.CustomerId, holder.BranchId, null, (int)ProductCode.Savings, product.Id, 1, 1, null));
            var entry = AddEntry(AddBatch().Id, customerAccount);

            // The first post succeeds. A second post of the same entry is refused, so the payable
            // account carries 50, not 100.
            Assert.True(service.PostAccruedInterestBatchEntry(entry.Id, 0, Fixture.ServiceHeader));
            Assert.False(service.PostAccruedInterestBatchEntry(entry.Id, 0, Fixture.ServiceHeader));

            // This reads today's statement of the interest payable account.
            var statement = Fixture.Resolve<IJournalEntryAppService>().FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(payable.Id, DateTime.Today, DateTime.Today, null, 0, 0, false, Fixture.ServiceHeader);
            Assert.Equal(50m, statement.BalanceCarriedForward);
        }

        [Fact]
        public void EntryOfTheSeededSavingsIsPostedAndTotalled()
        {
            var batch = AddBatch();
            // A savings account is opened on the seeded savings product, so posting runs against
            // the seeded configuration rather than one this test builds.
            var entry = AddEntry(batch.Id, Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(Seeded.CustomerId, Seeded.BranchId, null, (int)ProductCode.Savings, Seeded.SavingsProductId, 1, 1, null)));

            Assert.True(Fixture.Resolve<IAccruedInterestBatchAppService>().PostAccruedInterestBatchEntry(entry.Id, 0, Fixture.ServiceHeader));
            // The SQL total over the batch's entries equals the one posted entry's 50.
            Assert.Equal(50m, Fixture.Resolve<ISqlCommandAppService>().FindAccruedInterestBatchEntriesTotal(batch.Id, Fixture.ServiceHeader));
        }

        [Fact]
        public void EntryOfAProductWithoutInterestAccountsIsDeferredUntilUnposted()
        {
            var service = Fixture.Resolve<IAccruedInterestBatchAppService>();
            var entry = AddEntry(AddBatch().Id, Seed.CustomerAccount("Unconfigured"));

            // Posting returns false rather than throwing. The entry is kept as Deferred, with the
            // reason in its exception message.
            Assert.False(service.PostAccruedInterestBatchEntry(entry.Id, 0, Fixture.ServiceHeader));

            var deferred = service.FindAccruedInterestBatchEntry(entry.Id, Fixture.ServiceHeader);
            Assert.Equal((int)BatchStatus.Deferred, deferred.Status);
            Assert.Contains("G/L account(s) not defined", deferred.ExceptionMessage);

            // Unposting the deferred entry puts its status back to Pending.
            Assert.True(service.UnPostAccruedInterestBatchEntry(entry.Id, Fixture.ServiceHeader));
            Assert.Equal((int)BatchStatus.Pending, service.FindAccruedInterestBatchEntry(entry.Id, Fixture.ServiceHeader).Status);
        }
    }
}
