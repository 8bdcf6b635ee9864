using System;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalNotificationAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.RegistryModule
{
    public class WithdrawalSettlementBatchTests
    {
        private readonly IWithdrawalSettlementBatchAppService _service = Fixture.Resolve<IWithdrawalSettlementBatchAppService>();

        private static WithdrawalNotification Notification(DocumentStatus status)
        {
            return Seed.Add(new WithdrawalNotification { CustomerId = Seed.Customer("Withdrawing").Id, BranchId = Guid.NewGuid(), Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Status = (byte)status, Remarks = "Retired" });
        }

        [Fact]
        public void NotificationIsBatchedOnlyOnce()
        {
            var batch = _service.AddNewWithdrawalSettlementBatch(new WithdrawalSettlementBatchDTO { BranchId = Guid.NewGuid(), Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Reference = "March payouts", Priority = 1 }, Fixture.ServiceHeader);
            var notification = Notification(DocumentStatus.Verified);
            var entry = new WithdrawalSettlementBatchEntryDTO { WithdrawalSettlementBatchId = batch.Id, WithdrawalNotificationId = notification.Id, Reference = "Member exit" };

            _service.AddNewWithdrawalSettlementBatchEntry(entry, Fixture.ServiceHeader);

            var added = Assert.Single(_service.FindWithdrawalSettlementBatchEntries(batch.Id, Fixture.ServiceHeader));
            Assert.Equal(notification.CustomerId, added.WithdrawalNotificationCustomerId);
            Assert.Equal((int)DocumentStatus.Captured, added.Status);
            Assert.Equal("Invoice Termination", added.WithdrawalNotificationCategoryDescription);
            Assert.Throws<InvalidOperationException>(() => _service.AddNewWithdrawalSettlementBatchEntry(entry, Fixture.ServiceHeader));
        }

        [Fact]
        public void AuditedBatchWithAnUnverifiedNotificationIsNotAuthorized()
        {
            var batch = _service.AddNewWithdrawalSettlementBatch(new WithdrawalSettlementBatchDTO { BranchId = Guid.NewGuid(), Category = (int)WithdrawalNotificationCategory.InvoiceTermination, Reference = "April payouts" }, Fixture.ServiceHeader);
            _service.AddNewWithdrawalSettlementBatchEntry(new WithdrawalSettlementBatchEntryDTO { WithdrawalSettlementBatchId = batch.Id, WithdrawalNotificationId = Notification(DocumentStatus.Captured).Id }, Fixture.ServiceHeader);

            Assert.True(_service.AuditWithdrawalSettlementBatch(batch, (int)BatchAuditOption.Audit, Fixture.ServiceHeader));
            Assert.Equal((int)BatchStatus.Audited, _service.FindWithdrawalSettlementBatch(batch.Id, Fixture.ServiceHeader).Status);

            Assert.Throws<InvalidOperationException>(() => _service.AuthorizeWithdrawalSettlementBatch(batch, (int)BatchAuthOption.Authorize, Fixture.ServiceHeader));
        }
    }
}
