/*
 * Tests loan aging spools: consecutive batch numbers, putting a posted entry back in the queue,
 * and a spool that includes a loan disbursed through the disbursement queue. Spool() asks for a
 * spool by command and then polls the search until the spool shows up, because it is not readable
 * as soon as the command returns. The entry tests build their accounts with BackOfficeTestData and
 * read results back through the same spool service.
 */
using System;
using System.Linq;
using System.Threading;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolEntryAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class LoanAgingSpoolAppServiceTests
    {
        private readonly ILoanAgingSpoolAppService _service = Fixture.Resolve<ILoanAgingSpoolAppService>();

        /// <summary>
        /// Requests a spool under a unique reference and then polls the search for it every 100 ms,
        /// up to 50 times. If it never appears within about five seconds, it returns null.
        /// </summary>
        private LoanAgingSpoolDTO Spool()
        {
            var reference = "Aging " + Guid.NewGuid().ToString("N");

            // DateFilter 1 with today's cut-off date is the spool request. The command returning
            // true only means the request was accepted.
            Assert.True(Fixture.Command<bool>("ILoanAgingSpoolAppService.SpoolLoanAging", new { loanAgingSpoolDTO = new LoanAgingSpoolDTO { DateFilter = 1, CutOffDate = DateTime.Today, Reference = reference } }));

            for (var i = 0; i < 50; i++)
            {
                // The reference is unique, so SingleOrDefault gives either this spool or null
                // while it is still pending.
                var spool = _service.FindLoanAgingSpools(DateTime.Today, DateTime.Today.AddDays(1), reference, 0, 10, Fixture.ServiceHeader).PageCollection.SingleOrDefault();

                if (spool != null)
                    return spool;

                Thread.Sleep(100);
            }

            return null;
        }

        [Fact]
        public void SpoolIsNumbered()
        {
            var first = Spool();
            var second = Spool();

            // Two spools requested one after the other get consecutive batch numbers, for example
            // 41 and then 42.
            Assert.Equal(first.BatchNumber + 1, second.BatchNumber);
        }

        [Fact]
        public void PostedEntryIsRequeuedAndQueuedOneIsLeft()
        {
            var spool = Spool();

            // The loan account has no loan case, since the entry below needs only an account.
            var loanAccount = BackOfficeTestData.AddLoanAccount(BackOfficeTestData.AddCustomer("Rose", "Nduta"), BackOfficeTestData.AddLoanProduct("Aged loan"), null);

            var entry = LoanAgingSpoolEntryFactory.CreateLoanAgingSpoolEntry(spool.Id, loanAccount.Id);
            // The entry is saved as already Posted with a principal balance of -5000, so
            // un-posting has something to reverse.
            entry.Status = (byte)LoanAgingSpoolEntryStatus.Posted;
            entry.PrincipalBalance = -5000m;
            Fixture.Add(entry);

            Assert.True(_service.UnPostLoanAgingSpoolEntry(entry.Id, Fixture.ServiceHeader));

            var requeued = _service.FindLoanAgingSpoolEntry(entry.Id, Fixture.ServiceHeader);

            // Un-posting puts the entry back to Queued and clears its principal balance to null.
            Assert.Equal((int)LoanAgingSpoolEntryStatus.Queued, requeued.Status);
            Assert.Null(requeued.PrincipalBalance);
            // The entry is now Queued, so a second un-post is refused and returns false.
            Assert.False(_service.UnPostLoanAgingSpoolEntry(entry.Id, Fixture.ServiceHeader));
        }

        [Fact]
        public void LoanDisbursedByTheQueueIsSpooled()
        {
            var loanProduct = Fixture.Resolve<ILoanProductAppService>().FindLoanProduct(BackOfficeTestData.AddLoanProduct("Spooled loan").Id, Fixture.ServiceHeader);
            // The loan case is added through the application service at the seeded branch, so the
            // disbursement queue can be created and posted for it.
            var loanCase = Fixture.Resolve<ILoanCaseAppService>().AddNewLoanCase(new LoanGuarantorDTO { CustomerId = BackOfficeTestData.AddCustomer("Mary", "Wanjiru").Id, CustomerBranchId = Seeded.BranchId }, loanProduct, 12, 12000m, "Spool", "Spool " + Guid.NewGuid().ToString("N"), Fixture.ServiceHeader);
            var queueService = Fixture.Resolve<ILoanDisbursementQueueAppService>();

            Assert.True(queueService.CreateLoanDisbursementQueue(loanCase.Id, new LoanDisbursementModeDTO { ChartOfAccountId = BackOfficeTestData.AddChartOfAccount("Disbursement").Id }, Fixture.ServiceHeader));
            // The queue is found by the loan case's reference and posted. That disbursement is
            // what should put the loan into the next spool.
            Assert.True(queueService.PostLoanDisbursementQueue(queueService.FindLoanDisbursementQueues(DateTime.Today, DateTime.Today.AddDays(1), loanCase.Reference, 0, 0, 10, Fixture.ServiceHeader).PageCollection.Single().Id, 0, Fixture.ServiceHeader));

            var spool = Spool();
            var spooled = false;

            // Polls the spool's entries every 100 ms for up to 50 tries. A null entry list counts
            // as not spooled because of the comparison with true.
            for (var i = 0; i < 50 && !spooled; i++, Thread.Sleep(100))
                spooled = _service.FindLoanAgingSpoolEntries(spool.Id, Fixture.ServiceHeader)?.Any(x => x.CustomerAccountLoanCaseId == loanCase.Id) == true;

            Assert.True(spooled);
        }
    }
}
