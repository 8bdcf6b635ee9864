/*
 * Drives loan reschedule requests through registration, audit and authorization. NewRequest builds
 * a fresh product, customer and loan account for each request and can post a debit to give the
 * account a principal balance. Audit has to accept a request before authorization. An authorized
 * request is expected to open a further loan account for the same customer, and since that account
 * is polled for rather than read once, the test waits for it to appear.
 */
using System;
using System.Linq;
using System.Threading;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class LoanRescheduleRequestAppServiceTests
    {
        private readonly ILoanRescheduleRequestAppService _service = Fixture.Resolve<ILoanRescheduleRequestAppService>();

        /// <summary>
        /// With disbursed at 0 the account gets no posting, which the refusal test relies on; any
        /// positive amount is debited in the seeded posting period.
        /// </summary>
        private LoanRescheduleRequestDTO NewRequest(decimal disbursed)
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Rescheduled loan");
            var customer = BackOfficeTestData.AddCustomer("Esther", "Achieng");
            var loanAccount = BackOfficeTestData.AddLoanAccount(customer, loanProduct, null);

            if (disbursed > 0m)
                BackOfficeTestData.Debit(loanAccount, disbursed, Seeded.PostingPeriodId);

            // The six-character random suffix on Reference keeps it unique, so the reference
            // search in the audit test matches only this request.
            return new LoanRescheduleRequestDTO
            {
                BranchId = loanAccount.BranchId,
                PostingPeriodId = Seeded.PostingPeriodId,
                CustomerAccountId = loanAccount.Id,
                CustomerAccountCustomerId = customer.Id,
                CustomerAccountCustomerAccountTypeTargetProductId = loanProduct.Id,
                NumberOfPeriods = 24,
                PaymentPerPeriod = 500m,
                Reference = "Hardship " + Guid.NewGuid().ToString("N").Substring(0, 6),
            };
        }

        [Fact]
        public void RequestIsAuditedAndAuthorized()
        {
            var request = Fixture.Command<LoanRescheduleRequestDTO>("ILoanRescheduleRequestAppService.AddNewLoanRescheduleRequest", new { loanRescheduleRequestDTO = NewRequest(10000m) });

            Assert.Equal((int)BackOfficeLoanRescheduleRequestStatusesEnum.PendingInitiatedAudit, request.Status);

            Assert.True(_service.AuditLoanRescheduleRequest(request, (int)LoanRescheduleRequestProcessingOption.Accept, Fixture.ServiceHeader));
            // A second audit of the same request is refused because the request has already left
            // the pending-audit status.
            Assert.False(_service.AuditLoanRescheduleRequest(request, (int)LoanRescheduleRequestProcessingOption.Accept, Fixture.ServiceHeader));

            // After audit the request is expected in the pending-authorization status; the range
            // from today to tomorrow brackets its creation.
            var page = _service.FindLoanRescheduleRequests(DateTime.Today, DateTime.Today.AddDays(1), (int)BackOfficeLoanRescheduleRequestStatusesEnum.PendingInitiatedAuthorization, request.Reference, 0, 0, 10, Fixture.ServiceHeader);

            Assert.Single(page.PageCollection);
        }

        [Fact]
        public void AccountWithoutPrincipalIsRefused()
        {
            var exception = Assert.Throws<InvalidOperationException>(() => _service.AddNewLoanRescheduleRequest(NewRequest(0m), Fixture.ServiceHeader));

            Assert.Contains("principal balance", exception.Message);
        }

        [Fact]
        public void AuthorizedRequestOpensALoanAccountOnTheLoanProduct()
        {
            var request = NewRequest(10000m);
            // Only the Id is copied back, so the same DTO that carries the request's details is
            // then audited and authorized.
            request.Id = _service.AddNewLoanRescheduleRequest(request, Fixture.ServiceHeader).Id;

            Assert.True(_service.AuditLoanRescheduleRequest(request, (int)LoanRescheduleRequestProcessingOption.Accept, Fixture.ServiceHeader));
            Assert.True(_service.AuthorizeLoanRescheduleRequest(request, (int)LoanRescheduleRequestProcessingOption.Accept, null, null, 0, Fixture.ServiceHeader));

            CustomerAccountDTO restructured = null;

            // Polls up to 50 times, sleeping 100 ms after each pass, so it waits about five
            // seconds at most. The new account is any account of the customer, other than the
            // original, that has a nonzero principal balance.
            for (var i = 0; i < 50 && restructured == null; i++, Thread.Sleep(100))
                restructured = Fixture.Resolve<ICustomerAccountAppService>().FindCustomerAccountsByCustomerId(request.CustomerAccountCustomerId, true, true, 0, Fixture.ServiceHeader).PageCollection.SingleOrDefault(x => x.Id != request.CustomerAccountId && x.PrincipalBalance != 0m);

            // The new account must sit on a product with the Loan product code.
            Assert.Equal((int)ProductCode.Loan, restructured.CustomerAccountTypeProductCode);
        }
    }
}
