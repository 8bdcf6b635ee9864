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
            var identityNumber = Guid.NewGuid().ToString("N").Substring(0, 8);

            var query = BackOfficeTestData.Command<IdentityScrubQueryDTO>("ICreditReferenceBureauAppService.AddNewIdentityScrubQueryAsync", new { identityScrubQueryDTO = new IdentityScrubQueryDTO { IdentityType = 1, IdentityNumber = identityNumber } });

            Assert.True(_service.UpdateIdentityScrubQueryThirdPartyWalletResponseAsync(query.Id, "success", "{\"charged\":true}", true, Fixture.ServiceHeader).Result);
            Assert.Equal((int)CreditReferenceBureauQueryStatus.Successful, _service.FindIdentityScrubQueryAsync(query.Id, Fixture.ServiceHeader).Result.Status);

            query.TransactionId = "T-" + identityNumber;
            query.FullName = "Jane Wanjiku";

            Assert.True(_service.SyncIdentityScrubQueryAsync(query, Fixture.ServiceHeader).Result);

            var synced = _service.FindIdentityScrubQueryAsync(query.TransactionId, Fixture.ServiceHeader).Result;

            Assert.Equal((int)CreditReferenceBureauQueryStatus.Completed, synced.Status);
            Assert.Equal("Jane Wanjiku", synced.FullName);
        }

        [Fact]
        public void DataReferenceIsSubmittedOnlyOnce()
        {
            var submission = new CreditReferenceBureauDataSubmissionDTO { DataReference = (byte)CreditReferenceBureauDataReferenceType.DeletionInformation };

            var added = _service.AddNewCreditReferenceBureauDataSubmissionAsync(submission, Fixture.ServiceHeader).Result;

            Assert.Equal((byte)SubmissionType.Daily, added.SubmissionType);
            Assert.Contains(_service.FindDueCreditReferenceBureauDataSubmissionsAsync(Fixture.ServiceHeader).Result, x => x.Id == added.Id);

            var exception = Assert.Throws<AggregateException>(() => _service.AddNewCreditReferenceBureauDataSubmissionAsync(submission, Fixture.ServiceHeader).Result);

            Assert.IsType<InvalidOperationException>(exception.InnerException);
        }
    }
}
