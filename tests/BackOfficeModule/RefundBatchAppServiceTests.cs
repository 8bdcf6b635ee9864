/*
 * Covers refund batches from creation through audit. A pending batch accepts entries, auditing
 * closes it to further entries, and authorization is refused while it is still pending. AddBatch
 * always creates a batch for month 3 in the seeded branch and posting period. SweepEntry builds a
 * bulk sweep entry with fresh random customer and account Ids on each call.
 */
using System;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class RefundBatchAppServiceTests
    {
        private readonly IRefundBatchAppService _service = Fixture.Resolve<IRefundBatchAppService>();

        private RefundBatchDTO AddBatch()
        {
            return Fixture.Command<RefundBatchDTO>("IRefundBatchAppService.AddNewRefundBatch", new { refundBatchDTO = new RefundBatchDTO { BranchId = Seeded.BranchId, PostingPeriodId = Seeded.PostingPeriodId, Reference = "March refunds", Month = 3, Priority = 1 } });
        }

        private RefundBatchEntryDTO SweepEntry(RefundBatchDTO batch)
        {
            return new RefundBatchEntryDTO { RefundBatchId = batch.Id, EntryType = (int)RefundBatchEntryType.BulkAccountSweep, CustomerId = Guid.NewGuid(), DebitCustomerAccountId = Guid.NewGuid(), CreditCustomerAccountId = Guid.NewGuid(), Principal = 500m, Interest = 20m, Remarks = "Sweep" };
        }

        [Fact]
        public void BatchTakesEntriesUntilItIsAudited()
        {
            var batch = AddBatch();

            Assert.Equal((int)BatchStatus.Pending, batch.Status);
            // Month 3 is expected to be described as March.
            Assert.Equal("March", batch.MonthDescription);
            Assert.Equal(DateTime.Today.Year, _service.FindRefundBatch(batch.Id, Fixture.ServiceHeader).PostingPeriodDurationEndDate.Year);

            var entry = _service.AddNewRefundBatchEntry(SweepEntry(batch), Fixture.ServiceHeader);

            Assert.Equal((int)RefundBatchEntryStatus.Pending, entry.Status);
            // TotalValue is Principal plus Interest: 500 + 20 = 520.
            Assert.Equal(520m, _service.FindRefundBatchEntries(batch.Id, Fixture.ServiceHeader)[0].TotalValue);

            batch.AuditRemarks = "Checked";

            Assert.True(_service.AuditRefundBatch(batch, (int)BatchAuditOption.Approve, Fixture.ServiceHeader));
            Assert.Equal((int)BatchStatus.Audited, _service.FindRefundBatch(batch.Id, Fixture.ServiceHeader).Status);

            // SweepEntry draws new account Ids, so this refusal comes from the audited batch and
            // not from a duplicate entry.
            Assert.Throws<InvalidOperationException>(() => _service.AddNewRefundBatchEntry(SweepEntry(batch), Fixture.ServiceHeader));
        }

        [Fact]
        public void SameAccountsAreBatchedOnlyOnce()
        {
            var batch = AddBatch();
            var entry = SweepEntry(batch);

            _service.AddNewRefundBatchEntry(entry, Fixture.ServiceHeader);

            // Re-adding the same entry object repeats its customer and account Ids, which the
            // batch is expected to refuse with an exception.
            Assert.Throws<InvalidOperationException>(() => _service.AddNewRefundBatchEntry(entry, Fixture.ServiceHeader));
        }

        [Fact]
        public void PendingBatchCannotBeAuthorized()
        {
            var batch = AddBatch();

            // Authorizing a batch that is still Pending returns false rather than throwing, even
            // with the Defer option.
            Assert.False(_service.AuthorizeRefundBatch(batch, (int)BatchAuthOption.Defer, Fixture.ServiceHeader));
        }
    }
}
