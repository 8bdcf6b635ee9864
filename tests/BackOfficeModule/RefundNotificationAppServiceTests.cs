/*
 * Follows refund notifications from registration to settlement. AddNotification creates a refund
 * type owned by refund batches and registers a notification of 1000 principal and 150 interest
 * with fresh random Ids. The lifecycle test then approves it, audits it and settles it through a
 * batch entry. The other tests check that audit needs approval first, that the same accounts
 * cannot be notified twice, and that registering as completed settles at once.
 */
using System;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class RefundNotificationAppServiceTests
    {
        private readonly IRefundNotificationAppService _service = Fixture.Resolve<IRefundNotificationAppService>();

        private RefundNotificationDTO AddNotification()
        {
            // Each call makes its own refund type, so tests never share one.
            var refundType = Fixture.Resolve<IRefundTypeAppService>().AddNewRefundType(new RefundTypeDTO { Description = "Overdeduction", TransactionOwnership = (int)TransactionOwnership.RefundBatch }, Fixture.ServiceHeader);

            var notification = new RefundNotificationDTO
            {
                BranchId = Guid.NewGuid(),
                RefundTypeId = refundType.Id,
                CustomerId = Guid.NewGuid(),
                DebitCustomerAccountId = Guid.NewGuid(),
                CreditCustomerAccountId = Guid.NewGuid(),
                Principal = 1000m,
                Interest = 150m,
                Remarks = "Check-off overdeduction",
            };

            // Returns the registered DTO, which carries the Id and status that the later steps
            // use.
            return Fixture.Command<RefundNotificationDTO>("IRefundNotificationAppService.AddNewRefundNotification", new { refundNotificationDTO = notification, refundNotificationRegistrationOption = (int)RefundNotificationRegistrationOption.RegisterNew });
        }

        [Fact]
        public void NotificationIsApprovedAuditedAndSettled()
        {
            var notification = AddNotification();

            Assert.Equal((int)RefundNotificationStatus.New, notification.Status);
            // TotalValue is principal plus interest: 1000 + 150 = 1150.
            Assert.Equal(1150m, notification.TotalValue);

            Assert.True(_service.ApproveRefundNotification(notification, (int)RefundNotificationApprovalOption.Approval, Fixture.ServiceHeader));
            Assert.True(_service.AuditRefundNotification(notification, (int)RefundNotificationAuditOption.Settled, Fixture.ServiceHeader));

            // The entry refers to the notification by Id, and its batch reference is expected to
            // become the settlement remarks.
            var entry = new RefundBatchEntryDTO { EntryType = (int)RefundBatchEntryType.RefundNotification, RefundNotificationId = notification.Id, RefundBatchReference = "Batch 7" };

            Assert.True(_service.MarkRefundNotificationSettled(entry, Fixture.ServiceHeader));

            var settled = _service.FindRefundNotification(notification.Id, Fixture.ServiceHeader);

            Assert.Equal((int)RefundNotificationStatus.Settled, settled.Status);
            Assert.Equal("Batch 7", settled.SettlementRemarks);
        }

        [Fact]
        public void AuditBeforeApprovalIsRefused()
        {
            var notification = AddNotification();

            // Auditing a notification that is still New returns false instead of throwing.
            Assert.False(_service.AuditRefundNotification(notification, (int)RefundNotificationAuditOption.Settled, Fixture.ServiceHeader));
        }

        [Fact]
        public void SecondNotificationForTheSameAccountsIsRefused()
        {
            var notification = AddNotification();

            // Registering the returned DTO again reuses its customer, debit account and credit
            // account Ids, and the service refuses that with an exception.
            Assert.Throws<InvalidOperationException>(() => _service.AddNewRefundNotification(notification, (int)RefundNotificationRegistrationOption.RegisterNew, Fixture.ServiceHeader));
        }

        [Fact]
        public void NotificationRegisteredCompletedIsSettled()
        {
            var refundType = Fixture.Resolve<IRefundTypeAppService>().AddNewRefundType(new RefundTypeDTO { Description = "Refund paid at the counter", TransactionOwnership = (int)TransactionOwnership.RefundBatch }, Fixture.ServiceHeader);

            // Interest is left unset here; apart from that, only the registration option differs
            // from the notification built in AddNotification.
            var notification = new RefundNotificationDTO { BranchId = Guid.NewGuid(), RefundTypeId = refundType.Id, CustomerId = Guid.NewGuid(), DebitCustomerAccountId = Guid.NewGuid(), CreditCustomerAccountId = Guid.NewGuid(), Principal = 500m, Remarks = "Paid" };

            var added = Fixture.Command<RefundNotificationDTO>("IRefundNotificationAppService.AddNewRefundNotification", new { refundNotificationDTO = notification, refundNotificationRegistrationOption = (int)RefundNotificationRegistrationOption.RegisterCompleted });

            // RegisterCompleted skips approval and audit, and the notification is expected to be
            // stored as Settled straight away.
            Assert.Equal((int)RefundNotificationStatus.Settled, added.Status);
        }
    }
}
