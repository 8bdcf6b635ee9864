/*
 * Tests the loan disbursement queue: creating a queue for a loan case from a disbursement mode,
 * finding it by the case reference, splitting it into schedules, and posting it. The queue takes
 * its account from the mode's chart account, so a mode without one queues nothing. One test builds
 * its rows directly with BackOfficeTestData. Another goes through the loan case service on the
 * seeded product so the queue can be posted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class LoanDisbursementQueueAppServiceTests
    {
        private readonly ILoanDisbursementQueueAppService _service = Fixture.Resolve<ILoanDisbursementQueueAppService>();

        [Fact]
        public void QueuedLoanIsFoundAndScheduled()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Asset loan");
            var customer = BackOfficeTestData.AddCustomer("Peter", "Mwangi");
            var disbursementAccount = BackOfficeTestData.AddChartOfAccount("Disbursement clearing");
            // The case is saved directly for 75000 under a unique reference, so the search below
            // finds just its queue.
            var loanCase = Fixture.Add(LoanCaseFactory.CreateLoanCase(Guid.NewGuid(), customer.Id, loanProduct.Id, 75000m, "Car", "Queue test " + Guid.NewGuid().ToString("N")));

            // The queue is created through Fixture.Command with the loan case id and a mode that
            // points at the clearing account made above.
            Assert.True(Fixture.Command<bool>("ILoanDisbursementQueueAppService.CreateLoanDisbursementQueue", new { loanCaseId = loanCase.Id, loanDisbursementModeDTO = new LoanDisbursementModeDTO { ChartOfAccountId = disbursementAccount.Id, Description = "To supplier" } }));

            var queue = _service.FindLoanDisbursementQueues(DateTime.Today, DateTime.Today.AddDays(1), loanCase.Reference, 0, 0, 10, Fixture.ServiceHeader).PageCollection.Single();

            // The queue reports the case's approved amount, the name of the mode's chart account,
            // and a serial number above zero.
            Assert.Equal(75000m, queue.LoanCaseApprovedAmount);
            Assert.Equal("Disbursement clearing", queue.ChartOfAccountAccountName);
            Assert.True(queue.SerialNumber > 0);

            // The two schedules add up to 25000 + 50000 = 75000, the approved amount.
            var schedules = new List<LoanDisbursementScheduleDTO> { new LoanDisbursementScheduleDTO { Description = "Deposit", Amount = 25000m }, new LoanDisbursementScheduleDTO { Description = "Balance", Amount = 50000m } };

            Assert.True(_service.UpdateDisbursementSchedules(queue.Id, schedules, Fixture.ServiceHeader));
            // The schedules read back from the queue add up to the same 75000.
            Assert.Equal(75000m, _service.FindLoanDisbursementSchedules(queue.Id, Fixture.ServiceHeader).Sum(x => x.Amount));
        }

        [Fact]
        public void QueuedLoanOfTheSeededProductIsPosted()
        {
            var loanProduct = Fixture.Resolve<ILoanProductAppService>().FindLoanProduct(Seeded.LoanProductId, Fixture.ServiceHeader);
            // The case is added through the loan case service on the seeded product at the seeded
            // branch, with a unique reference for the search below.
            var loanCase = Fixture.Resolve<ILoanCaseAppService>().AddNewLoanCase(new LoanGuarantorDTO { CustomerId = BackOfficeTestData.AddCustomer("Jane", "Borrower").Id, CustomerBranchId = Seeded.BranchId }, loanProduct, 12, 12000m, "Development", "Seeded queue " + Guid.NewGuid().ToString("N"), Fixture.ServiceHeader);
            Assert.True(_service.CreateLoanDisbursementQueue(loanCase.Id, new LoanDisbursementModeDTO { ChartOfAccountId = Seeded.Id(1010), Description = "To bank" }, Fixture.ServiceHeader));
            var queue = _service.FindLoanDisbursementQueues(DateTime.Today, DateTime.Today.AddDays(1), loanCase.Reference, 0, 0, 10, Fixture.ServiceHeader).PageCollection.Single();

            // The queue found by the case reference is posted, and the call is expected to return
            // true.
            Assert.True(_service.PostLoanDisbursementQueue(queue.Id, 0, Fixture.ServiceHeader));
        }

        [Fact]
        public void ModeWithoutAnAccountQueuesNothing()
        {
            // A random loan case id and a mode with no chart account make the create call return
            // false instead of throwing.
            Assert.False(_service.CreateLoanDisbursementQueue(Guid.NewGuid(), new LoanDisbursementModeDTO { Description = "No account" }, Fixture.ServiceHeader));
        }
    }
}
