/*
 * Tests the credit reference bureau service: an identity scrub query moving through its statuses,
 * one data submission per data reference, and the search of submission histories. The service
 * methods are asynchronous and are awaited here by blocking on Result. Because of that, a failure
 * surfaces as an AggregateException wrapping the real exception.
 */
using System;
using System.Linq;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class CreditReferenceBureauAppServiceTests
    {
        private readonly ICreditReferenceBureauAppService _service = Fixture.Resolve<ICreditReferenceBureauAppService>();

        [Fact]
        public void QueryCallbackMarksItSuccessfulAndSyncCompletesIt()
        {
            // An eight-character identity number taken from a GUID keeps the query, and the
            // transaction id built from it, unique.
            var identityNumber = Guid.NewGuid().ToString("N").Substring(0, 8);

            // The query is created through Fixture.Command, which names the service method and
            // passes its arguments as an anonymous object.
            var query = Fixture.Command<IdentityScrubQueryDTO>("ICreditReferenceBureauAppService.AddNewIdentityScrubQueryAsync", new { identityScrubQueryDTO = new IdentityScrubQueryDTO { IdentityType = 1, IdentityNumber = identityNumber } });

            // A third-party wallet response of "success" with the flag set to true is expected to
            // move the query to Successful.
            Assert.True(_service.UpdateIdentityScrubQueryThirdPartyWalletResponseAsync(query.Id, "success", "{\"charged\":true}", true, Fixture.ServiceHeader).Result);
            Assert.Equal((int)CreditReferenceBureauQueryStatus.Successful, _service.FindIdentityScrubQueryAsync(query.Id, Fixture.ServiceHeader).Result.Status);

            // Sync receives the same DTO with a transaction id and full name added. The lookup
            // afterwards uses that transaction id, not the query Id.
            query.TransactionId = "T-" + identityNumber;
            query.FullName = "Jane Wanjiku";

            Assert.True(_service.SyncIdentityScrubQueryAsync(query, Fixture.ServiceHeader).Result);

            // This overload finds the query by transaction id.
            var synced = _service.FindIdentityScrubQueryAsync(query.TransactionId, Fixture.ServiceHeader).Result;

            // After sync the status moves from Successful to Completed, and the full name sent
            // with the sync is stored.
            Assert.Equal((int)CreditReferenceBureauQueryStatus.Completed, synced.Status);
            Assert.Equal("Jane Wanjiku", synced.FullName);
        }

        [Fact]
        public void DataReferenceIsSubmittedOnlyOnce()
        {
            var submission = new CreditReferenceBureauDataSubmissionDTO { DataReference = (byte)CreditReferenceBureauDataReferenceType.DeletionInformation };

            var added = _service.AddNewCreditReferenceBureauDataSubmissionAsync(submission, Fixture.ServiceHeader).Result;

            // No submission type was set on the DTO, so the added submission is expected to
            // default to Daily and to appear among the due submissions.
            Assert.Equal((byte)SubmissionType.Daily, added.SubmissionType);
            Assert.Contains(_service.FindDueCreditReferenceBureauDataSubmissionsAsync(Fixture.ServiceHeader).Result, x => x.Id == added.Id);

            // Adding the same data reference again fails. Blocking on Result wraps that failure in
            // an AggregateException.
            var exception = Assert.Throws<AggregateException>(() => _service.AddNewCreditReferenceBureauDataSubmissionAsync(submission, Fixture.ServiceHeader).Result);

            // The wrapped exception shows that the service rejected the duplicate with an
            // InvalidOperationException.
            Assert.IsType<InvalidOperationException>(exception.InnerException);
        }

        [Fact]
        public void SubmissionHistoriesAreFoundByDatesAndText()
        {
            var submission = _service.AddNewCreditReferenceBureauDataSubmissionAsync(new CreditReferenceBureauDataSubmissionDTO { DataReference = (byte)CreditReferenceBureauDataReferenceType.BouncedCheckInformation }, Fixture.ServiceHeader).Result;
            var history = _service.AddNewCreditReferenceBureauDataSubmissionHistoryAsync(new CreditReferenceBureauDataSubmissionHistoryDTO { CreditReferenceBureauDataSubmissionId = submission.Id }, Fixture.ServiceHeader).Result;

            // Searches from today to tomorrow with the submission id in upper case as the text and
            // expects exactly one history. So the text match is expected to find the id regardless
            // of case.
            Assert.Equal(history.Id, _service.FindCreditReferenceBureauDataSubmissionHistoriesAsync(DateTime.Today, DateTime.Today.AddDays(1), submission.Id.ToString().ToUpper(), 0, 10, Fixture.ServiceHeader).Result.PageCollection.Single().Id);
            // A window from two days ago to yesterday, with no text filter, is expected to hold no
            // histories.
            Assert.Empty(_service.FindCreditReferenceBureauDataSubmissionHistoriesAsync(DateTime.Today.AddDays(-2), DateTime.Today.AddDays(-1), null, 0, 10, Fixture.ServiceHeader).Result.PageCollection);
        }
    }
}
