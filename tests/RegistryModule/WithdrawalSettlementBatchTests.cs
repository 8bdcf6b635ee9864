/*
 * Tests withdrawal settlement batches from numbering through to posting. Notifications are written
 * straight to the database and then batched through the service. A batch is either audited through
 * the service or moved to Authorized directly through the repository before its entries are
 * posted. The posting test first buys shares with a double-entry journal so there is a balance to
 * settle, then checks that posting moves it into savings and ends the membership. The class sits
 * in the Edms collection, so xUnit does not run it in parallel with other classes in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalNotificationAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.RegistryModule
{
    [Collection("Edms")]
    public class WithdrawalSettlementBatchTests
    {
        private readonly IWithdrawalSettlementBatchAppService _service = Fixture.Resolve<IWithdrawalSettlementBatchAppService>();

        /// <summary>
        /// Stores a notification in the given status for a new customer on a random branch, with no
        /// settlement mode. A Captured one stops authorization in one test, and Verified ones are
        /// posted in others.
        /// </summary>
        private static WithdrawalNotification Notification(DocumentStatus status)
        {
            return Fixture.Add(new WithdrawalNotification { CustomerId = Seed.Customer("Withdrawing").Id, BranchId = Guid.NewGuid(), Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Status = (byte)status, Remarks = "Retired" });
        }

        [Fact]
        public void BatchesAreNumberedInTurn()
        {
            var first = _service.AddNewWithdrawalSettlementBatch(new WithdrawalSettlementBatchDTO { BranchId = Guid.NewGuid(), Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Reference = "June payouts" }, Fixture.ServiceHeader);
            var second = _service.AddNewWithdrawalSettlementBatch(new WithdrawalSettlementBatchDTO { BranchId = Guid.NewGuid(), Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Reference = "July payouts" }, Fixture.ServiceHeader);

            // The bounds 1 and second minus 1 check both that numbering starts at 1 or more and
            // that the later batch has the higher number: 4 and 5 pass, 5 and 5 fail.
            Assert.InRange(first.BatchNumber, 1, second.BatchNumber - 1);
        }

        [Fact]
        public void NotificationIsBatchedOnlyOnce()
        {
            var batch = _service.AddNewWithdrawalSettlementBatch(new WithdrawalSettlementBatchDTO { BranchId = Guid.NewGuid(), Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Reference = "March payouts", Priority = 1 }, Fixture.ServiceHeader);
            var notification = Notification(DocumentStatus.Verified);
            // This DTO is reused for both adds below, so the duplicate carries the same batch and
            // notification.
            var entry = new WithdrawalSettlementBatchEntryDTO { WithdrawalSettlementBatchId = batch.Id, WithdrawalNotificationId = notification.Id, Reference = "Member exit" };

            _service.AddNewWithdrawalSettlementBatchEntry(entry, Fixture.ServiceHeader);

            var added = Assert.Single(_service.FindWithdrawalSettlementBatchEntries(batch.Id, Fixture.ServiceHeader));
            Assert.Equal(notification.CustomerId, added.WithdrawalNotificationCustomerId);
            // The entry starts as Captured even though its notification is Verified, so the two
            // statuses are kept apart.
            Assert.Equal((int)DocumentStatus.Captured, added.Status);
            // The category description is expected as the spaced words Invoice Termination.
            Assert.Equal("Invoice Termination", added.WithdrawalNotificationCategoryDescription);
            // Adding the same notification to the same batch again is expected to throw.
            Assert.Throws<InvalidOperationException>(() => _service.AddNewWithdrawalSettlementBatchEntry(entry, Fixture.ServiceHeader));
        }

        [Fact]
        public void AuditedBatchWithAnUnverifiedNotificationIsNotAuthorized()
        {
            var batch = _service.AddNewWithdrawalSettlementBatch(new WithdrawalSettlementBatchDTO { BranchId = Guid.NewGuid(), Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Reference = "April payouts" }, Fixture.ServiceHeader);
            // This notification is only Captured, not Verified.
            _service.AddNewWithdrawalSettlementBatchEntry(new WithdrawalSettlementBatchEntryDTO { WithdrawalSettlementBatchId = batch.Id, WithdrawalNotificationId = Notification(DocumentStatus.Captured).Id }, Fixture.ServiceHeader);

            // Auditing succeeds despite the unverified notification and moves the batch to
            // Audited.
            Assert.True(_service.AuditWithdrawalSettlementBatch(batch, (int)BatchAuditOption.Audit, Fixture.ServiceHeader));
            Assert.Equal((int)BatchStatus.Audited, _service.FindWithdrawalSettlementBatch(batch.Id, Fixture.ServiceHeader).Status);

            // Authorization is where the Captured notification is expected to stop the batch, with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => _service.AuthorizeWithdrawalSettlementBatch(batch, (int)BatchAuthOption.Authorize, Fixture.ServiceHeader));
        }

        [Fact]
        public void PostedEntryMovesTheConsolidatedBalanceToSavingsAndEndsTheMembership()
        {
            // The mode settles into the seeded savings product and consolidates from the seeded
            // investment product, the same product the share account below is opened in.
            var mode = Fixture.Resolve<IWithdrawalSettlementModeAppService>().AddNewWithdrawalSettlementMode(new WithdrawalSettlementModeDTO { Description = "To savings", SavingsProductId = Seeded.SavingsProductId, ConsolidationInvestmentProductId = Seeded.InvestmentProductId }, Fixture.ServiceHeader);
            // Uses the seeded branch rather than a random one; the account and the journal below
            // take their branch from this customer.
            var customer = Seed.Customer("Leaving", branchId: Seeded.BranchId);
            var customerAccounts = Fixture.Resolve<ICustomerAccountAppService>();
            // BranchId on the customer is nullable, hence the Value; the account targets the
            // seeded investment product.
            var shareAccount = customerAccounts.AddNewCustomerAccount(new CustomerAccountDTO { CustomerId = customer.Id, BranchId = customer.BranchId.Value, CustomerAccountTypeProductCode = (int)ProductCode.Investment, CustomerAccountTypeTargetProductId = Seeded.InvestmentProductId, CustomerAccountTypeTargetProductCode = 1 }, Fixture.ServiceHeader);

            // A 1000 journal in the seeded posting period, described as a share purchase.
            var journal = JournalFactory.CreateJournal(null, Seeded.PostingPeriodId, customer.BranchId.Value, null, 1000m, "Shares", "Purchase", "SH-1", 0, 0, DateTime.Today, Fixture.ServiceHeader);
            // Double entry between two seeded G/L accounts found by code, with the share account
            // as the customer account side; Id(3010) gives an id ending in 000000003010.
            Fixture.Resolve<IJournalEntryPostingService>().PerformDoubleEntry(journal, Seeded.Id(3010), Seeded.Id(1010), shareAccount, null);
            // BulkSave writes the journal so that the share account has a balance; the callback
            // does nothing.
            Fixture.Resolve<IJournalEntryPostingService>().BulkSave(Fixture.ServiceHeader, cb => { }, new List<Journal> { journal });

            // Unlike the Notification helper, this notification is linked to the mode and sits on
            // the customer's branch.
            var notification = Fixture.Add(new WithdrawalNotification { CustomerId = customer.Id, BranchId = customer.BranchId.Value, WithdrawalSettlementModeId = mode.Id, Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Status = (byte)DocumentStatus.Verified });
            var batch = _service.AddNewWithdrawalSettlementBatch(new WithdrawalSettlementBatchDTO { BranchId = customer.BranchId.Value, Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Reference = "May payouts" }, Fixture.ServiceHeader);
            var entry = _service.AddNewWithdrawalSettlementBatchEntry(new WithdrawalSettlementBatchEntryDTO { WithdrawalSettlementBatchId = batch.Id, WithdrawalNotificationId = notification.Id }, Fixture.ServiceHeader);
            // The audit step is skipped by setting the batch status straight in the repository.
            Authorize(batch.Id);

            Assert.True(_service.PostWithdrawalSettlementBatchEntry(entry.Id, 0, Fixture.ServiceHeader));

            // Single shows that posting opened exactly one account in the mode's savings product
            // for this customer.
            var savingsAccount = customerAccounts.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customer.Id, Seeded.SavingsProductId, Fixture.ServiceHeader).Single();
            // The balances are filled into these two DTOs, and the asserts below read them off the
            // same objects.
            customerAccounts.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { savingsAccount, shareAccount }, Fixture.ServiceHeader);
            // Worked through: 1000 was bought into shares and the whole 1000 moves to savings,
            // leaving the shares at 0.
            Assert.Equal(1000m, savingsAccount.BookBalance);
            Assert.Equal(0m, shareAccount.BookBalance);
            // Posting also sets the customer's membership status to Terminated.
            Assert.Equal((int)MembershipStatus.Terminated, Fixture.Resolve<ICustomerAppService>().FindCustomer(customer.Id, Fixture.ServiceHeader).MembershipStatus);
        }

        [Fact]
        public void EntryWithoutASettlementModeFailsAndCanBeQueuedAgain()
        {
            var batch = _service.AddNewWithdrawalSettlementBatch(new WithdrawalSettlementBatchDTO { BranchId = Seeded.BranchId, Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Reference = "August payouts" }, Fixture.ServiceHeader);
            // The Notification helper sets no WithdrawalSettlementModeId, which is the case this
            // test covers.
            var entry = _service.AddNewWithdrawalSettlementBatchEntry(new WithdrawalSettlementBatchEntryDTO { WithdrawalSettlementBatchId = batch.Id, WithdrawalNotificationId = Notification(DocumentStatus.Verified).Id }, Fixture.ServiceHeader);
            Authorize(batch.Id);

            // Posting an entry with no mode returns false instead of throwing.
            Assert.False(_service.PostWithdrawalSettlementBatchEntry(entry.Id, 0, Fixture.ServiceHeader));

            // The failed entry is marked ProcessingException.
            Assert.Equal((int)DocumentStatus.ProcessingException, _service.FindWithdrawalSettlementBatchEntry(entry.Id, Fixture.ServiceHeader).Status);
            // UnPost then succeeds on that entry, which is what lets it be queued again.
            Assert.True(_service.UnPostWithdrawalSettlementBatchEntry(entry.Id, Fixture.ServiceHeader));
        }

        /// <summary>
        /// Marks a batch Authorized by writing to the repository inside a context scope, bypassing
        /// the service's audit and authorization checks.
        /// </summary>
        private static void Authorize(Guid batchId)
        {
            // The edits persist only through scope.SaveChanges, so they must stay inside this
            // using block.
            using (var scope = Fixture.Resolve<IDbContextScopeFactory>().Create())
            {
                var batch = Fixture.Resolve<IRepository<WithdrawalSettlementBatch>>().Get(batchId, Fixture.ServiceHeader);
                batch.Status = (byte)BatchStatus.Authorized;
                // AuthorizedBy is filled in as well, so the batch carries both the status and a
                // name that authorized it.
                batch.AuthorizedBy = "authorizer";
                scope.SaveChanges(Fixture.ServiceHeader);
            }
        }
    }
}
