/*
 * Covers the bulk message batch workflow. A batch is added as Pending/Deferred and takes recipient
 * entries. It must be audited before it can be authorized, and once authorized, each recipient's
 * mobile line gets the batch body as a text message. A separate test sends entries straight to the
 * email alert service and reads the stored alert back through the repository. Customers and queued
 * texts go through MessagingSetup, which polls because some texts are queued in the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.MessagingModule.Services;
using Domain.MainBoundedContext.MessagingModule.Aggregates.EmailAlertAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.MessagingModule
{
    public class BulkMessageBatchTests
    {
        /// <summary>
        /// Each call adds a new text-type batch under a fresh branch id, so no two tests share a
        /// batch.
        /// </summary>
        private static BulkMessageBatchDTO AddBatch(string body)
        {
            return Fixture.Resolve<IBulkMessageBatchAppService>().AddNewBulkMessageBatch(new BulkMessageBatchDTO { BranchId = Guid.NewGuid(), MessageType = (byte)BulkMessageType.Text, MessageBody = body, Reference = "AGM notice", Priority = 2 }, Fixture.ServiceHeader);
        }

        [Fact]
        public void AuthorizedBatchTextsEachRecipient()
        {
            var service = Fixture.Resolve<IBulkMessageBatchAppService>();
            var batch = AddBatch("The AGM is on Saturday.");
            // Two fresh lines, each tied to its own new customer, so any text found on them
            // belongs to this batch alone.
            var mobileLines = new[] { MessagingSetup.NewMobileLine(), MessagingSetup.NewMobileLine() };
            foreach (var mobileLine in mobileLines)
                service.AddNewBulkMessageBatchEntry(new BulkMessageBatchEntryDTO { BulkMessageBatchId = batch.Id, CustomerId = MessagingSetup.AddCustomer("Ann", mobileLine).Id, AddressMobileLine = mobileLine }, Fixture.ServiceHeader);

            // Audit comes first, because authorization is accepted only after it, as a later test
            // shows.
            Assert.True(service.AuditBulkMessageBatch(batch, (int)BatchAuthOption.Approve, Fixture.ServiceHeader));
            Assert.True(service.AuthorizeBulkMessageBatch(batch, (int)BatchAuthOption.Approve, Fixture.ServiceHeader));

            Assert.Equal((byte)BatchStatus.Authorized, service.FindBulkMessageBatch(batch.Id, Fixture.ServiceHeader).Status);
            // TextMessagesTo waits until a text appears on each line, and Single then requires
            // exactly one to have been found there.
            Assert.All(mobileLines, mobileLine => Assert.Equal("The AGM is on Saturday.", MessagingSetup.TextMessagesTo(mobileLine).Single().Body));
        }

        [Fact]
        public void EmailBatchMailsTheRecipientsWithAnAddress()
        {
            var address = Guid.NewGuid().ToString("N") + "@example.com";
            var entries = new List<BulkMessageBatchEntryDTO>
            {
                new BulkMessageBatchEntryDTO { CustomerId = Guid.NewGuid(), AddressEmail = address, BulkMessageBatchMessageSubject = "AGM", BulkMessageBatchMessageBody = "The AGM is on Saturday." },
                new BulkMessageBatchEntryDTO { CustomerId = Guid.NewGuid(), AddressMobileLine = MessagingSetup.NewMobileLine() }
            };

            // Only the first entry has an email address; the second has only a mobile line.
            Assert.True(Fixture.Resolve<IEmailAlertAppService>().AddNewEmailAlerts(entries, Fixture.ServiceHeader));

            // Repository queries run inside a read-only scope taken from the scope factory.
            using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
            {
                // The address is unique to this run, so Single finds the alert made from the first
                // entry. The test expects the subject to be copied and the delivery status to
                // start as Pending.
                var mailMessage = Fixture.Resolve<IRepository<EmailAlert>>().AllMatching(new DirectSpecification<EmailAlert>(x => x.MailMessage.To == address), Fixture.ServiceHeader).Single().MailMessage;
                Assert.Equal("AGM", mailMessage.Subject);
                Assert.Equal((byte)DLRStatus.Pending, mailMessage.DLRStatus);
            }
        }

        [Fact]
        public void BatchIsAuthorizedOnlyAfterItsAudit()
        {
            var service = Fixture.Resolve<IBulkMessageBatchAppService>();
            var batch = AddBatch("Dividends are paid.");

            // Authorizing a batch that was never audited returns false and leaves its status at
            // PendingDeferred.
            Assert.False(service.AuthorizeBulkMessageBatch(batch, (int)BatchAuthOption.Approve, Fixture.ServiceHeader));
            Assert.Equal((byte)BatchStatus.PendingDeferred, service.FindBulkMessageBatch(batch.Id, Fixture.ServiceHeader).Status);
        }

        [Fact]
        public void AuditedBatchTakesNoMoreRecipients()
        {
            var service = Fixture.Resolve<IBulkMessageBatchAppService>();
            var batch = AddBatch("Offices close early.");
            service.AuditBulkMessageBatch(batch, (int)BatchAuthOption.Approve, Fixture.ServiceHeader);

            var exception = Assert.Throws<InvalidOperationException>(() => service.AddNewBulkMessageBatchEntry(new BulkMessageBatchEntryDTO { BulkMessageBatchId = batch.Id, CustomerId = Guid.NewGuid() }, Fixture.ServiceHeader));

            // Once audited, the batch takes no more entries, and the message names the batch's
            // current status, here Audited.
            Assert.Equal("Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is 'Audited'.", exception.Message);
        }
    }
}
