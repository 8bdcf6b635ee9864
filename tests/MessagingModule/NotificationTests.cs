/*
 * Checks notification jobs and inbound messages. A job starts Queued. Posting it with account
 * alert collections moves it to Posted, takes the customer id from the alerts, and queues a text
 * to the main line plus a copy to each CC line. Posting again, or un-posting a job that is not
 * posted, returns false, while un-posting a posted job returns it to the queue. An inbound
 * mobile-originated message can be found by date window and MSISDN.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.MessagingModule.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.MessagingModule
{
    public class NotificationTests
    {
        [Fact]
        public void PostedJobQueuesItsTextAlertWithCopiesOnce()
        {
            var service = Fixture.Resolve<INotificationJobAppService>();
            var customerId = Guid.NewGuid();
            var mobileLine = MessagingSetup.NewMobileLine();
            var copyLine = MessagingSetup.NewMobileLine();
            // The job is created without a customer id; after posting it is expected to carry the
            // one from the alerts.
            var job = service.AddNewNotificationJob(new NotificationJobDTO { RecordId = Guid.NewGuid(), PrimaryDescription = "Cash deposit", Reference = "DEP-1", TotalValue = 2500m, ValueDate = DateTime.Today }, Fixture.ServiceHeader);
            // One alert collection holds the customer's text plus a CC list, and each CC line gets
            // its own copy.
            var alerts = new List<AccountAlertCollectionInfo>
            {
                new AccountAlertCollectionInfo
                {
                    AccountAlert = new AccountAlertDTO { CustomerId = customerId, Type = 1 },
                    TextAlert = new TextAlertDTO { CustomerId = customerId, TextMessageRecipient = mobileLine, TextMessageBody = "You deposited KES 2,500.", TextMessageCatalyst = "Deposit" },
                    TextAlertCC = new List<string> { copyLine }
                }
            };

            Assert.Equal((byte)NotificationJobStatus.Queued, job.Status);
            Assert.True(service.PostNotificationJob(job.Id, alerts, Fixture.ServiceHeader));
            // Posting an already posted job returns false.
            Assert.False(service.PostNotificationJob(job.Id, alerts, Fixture.ServiceHeader));

            var posted = service.FindNotificationJob(job.Id, Fixture.ServiceHeader);
            Assert.Equal((byte)NotificationJobStatus.Posted, posted.Status);
            Assert.Equal(customerId, posted.CustomerId);
            Assert.Equal("You deposited KES 2,500.", MessagingSetup.TextMessagesTo(mobileLine)[0].Body);
            // The copy's catalyst is the original catalyst, then " CC from ", then the primary
            // line, giving "Deposit CC from +2547..." for this alert.
            Assert.Equal("Deposit CC from " + mobileLine, MessagingSetup.TextMessagesTo(copyLine)[0].Catalyst);
        }

        [Fact]
        public void UnpostedJobIsQueuedAgain()
        {
            var service = Fixture.Resolve<INotificationJobAppService>();
            var job = service.AddNewNotificationJob(new NotificationJobDTO { RecordId = Guid.NewGuid(), PrimaryDescription = "Loan repayment", ValueDate = DateTime.Today }, Fixture.ServiceHeader);

            // The job is still queued, so there is nothing to undo and un-posting returns false.
            Assert.False(service.UnPostNotificationJob(job.Id, Fixture.ServiceHeader));
            // Alerts are null here; the post still goes through, as the next un-post returning
            // true shows.
            service.PostNotificationJob(job.Id, null, Fixture.ServiceHeader);
            Assert.True(service.UnPostNotificationJob(job.Id, Fixture.ServiceHeader));

            Assert.Equal((byte)NotificationJobStatus.Queued, service.FindNotificationJob(job.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public async Task InboundMessageIsRecordedAndFoundByText()
        {
            var service = Fixture.Resolve<IMobileOriginatedMessageAppService>();
            var msisdn = MessagingSetup.NewMobileLine();

            var message = await service.AddNewMobileOriginatedMessageAsync(new MobileOriginatedMessageDTO { MSISDN = msisdn, Body = "BAL 1234", ShortCode = "22555", SystemTraceAuditNumber = "000451" }, Fixture.ServiceHeader);

            // The window runs from midnight today to a minute past now, so the message stored
            // during the test falls inside it.
            var page = await service.FindMobileOriginatedMessagesAsync(DateTime.Today, DateTime.Now.AddMinutes(1), msisdn, 0, 10, Fixture.ServiceHeader);
            Assert.Equal(message.Id, Assert.Single(page.PageCollection).Id);
        }
    }
}
