/*
 * Tests attaching a defaulted loan to its guarantors and relieving it again. AddDefaultedLoan
 * builds an active 9000 loan case with three 6000 guarantors, one of them dormant, and debits the
 * loan account. Attach runs the attachment command in proportional mode for one membership status,
 * and PrincipalBalance reads a fresh balance for any account. Attaching moves principal off the
 * loan account into an account per qualifying guarantor and records a history with one entry each,
 * which the tests find by the loanee's last name; relieving moves the principal back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class LoanGuarantorAttachmentHistoryAppServiceTests
    {
        private readonly ILoanGuarantorAttachmentHistoryAppService _service = Fixture.Resolve<ILoanGuarantorAttachmentHistoryAppService>();

        private readonly ICustomerAccountAppService _customerAccountAppService = Fixture.Resolve<ICustomerAccountAppService>();

        /// <summary>
        /// A defaulter owing 9000 of principal, guaranteed by two fully active members and one whose membership is dormant.
        /// </summary>
        private CustomerAccountDTO AddDefaultedLoan(string lastName)
        {
            // Each call makes its own product and loanee, so tests share only the seeded posting
            // period and branch data.
            var loanProduct = BackOfficeTestData.AddLoanProduct("Defaulted loan");
            var defaulter = BackOfficeTestData.AddCustomer("Peter", lastName);

            // The loan case gets a random branch id rather than the seeded branch.
            var loanCase = LoanCaseFactory.CreateLoanCase(Guid.NewGuid(), defaulter.Id, loanProduct.Id, 9000m, "Defaulted", "Defaulted");
            loanCase.LoanRegistrationTermInMonths = 12;
            loanCase.LoanRegistrationPaymentFrequencyPerYear = 12;
            loanCase.Status = (int)LoanCaseStatus.Active;
            Fixture.Add(loanCase);

            var dormant = BackOfficeTestData.AddCustomer("Tom", "Odhiambo", CustomerMembershipStatus.Dormant);

            // Each guarantor row carries 6000 in the position that the proportional split weighs
            // on, as ProportionalModeSharesTheLoanByTheAmountsGuaranteed shows.
            foreach (var guarantor in new[] { BackOfficeTestData.AddCustomer("Jane", "Wanjiru"), BackOfficeTestData.AddCustomer("Ali", "Hassan"), dormant })
                Fixture.Add(LoanGuarantorFactory.CreateLoanGuarantor(guarantor.Id, defaulter.Id, loanProduct.Id, loanCase.Id, 0m, 0m, 6000m, 0m, 0d, 1));

            var loanAccount = BackOfficeTestData.AddLoanAccount(defaulter, loanProduct, loanCase.Id);
            // The 9000 debit leaves a principal balance of -9000, the value the tests expect back
            // after relief or a refused attachment.
            BackOfficeTestData.Debit(loanAccount, 9000m, Seeded.PostingPeriodId);

            return _customerAccountAppService.FindCustomerAccountDTO(loanAccount.Id, Fixture.ServiceHeader);
        }

        private bool Attach(CustomerAccountDTO loanAccountDTO, string membershipStatus)
        {
            // Command arguments are named after the service's parameters; only the loan account,
            // one status and proportional mode are given, and the rest are null or 0.
            return Fixture.Command<bool>("ILoanGuarantorAttachmentHistoryAppService.AttachLoanGuarantors", new
            {
                customerDTO = new CustomerDTO { Id = loanAccountDTO.CustomerId },
                loanProductDTO = (LoanProductDTO)null,
                customerLoanAccountDTOs = new List<CustomerAccountDTO> { loanAccountDTO },
                customerMembershipStatuses = new List<EnumBindingWrapper> { new EnumBindingWrapper { Value = membershipStatus } },
                manualAllocationLoanGuarantorDTOs = (List<LoanGuarantorDTO>)null,
                guarantorAttachmentMode = (int)GuarantorAttachmentMode.Proportional,
                standingOrderTrigger = 0,
                moduleNavigationItemCode = 0,
            });
        }

        private decimal PrincipalBalance(Guid customerAccountId)
        {
            var customerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(customerAccountId, Fixture.ServiceHeader);

            // Balances are filled into the DTO passed in, so the same object is read afterwards.
            _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { customerAccountDTO }, Fixture.ServiceHeader);

            return customerAccountDTO.PrincipalBalance;
        }

        [Fact]
        public void DefaultedLoanIsSharedByActiveGuarantorsAndRelievedBack()
        {
            // A random six-character suffix keeps the name search below from matching histories
            // left by other runs.
            var lastName = "Mutua" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var loanAccountDTO = AddDefaultedLoan(lastName);

            // Only the two FullyActive guarantors qualify; the dormant one is skipped.
            Assert.True(Attach(loanAccountDTO, "FullyActive"));

            var history = _service.FindLoanGuarantorAttachmentHistories(DateTime.Today, DateTime.Today.AddDays(1), lastName, (int)CustomerFilter.Name, 0, 10, Fixture.ServiceHeader).PageCollection.Single();
            var entries = _service.FindLoanGuarantorAttachmentHistoryEntriesByLoanGuarantorAttachmentHistoryId(history.Id, Fixture.ServiceHeader);

            Assert.Equal(2, entries.Count);
            // 9000 is shared by two equal 6000 guarantees, 4500 each, booked as -4500 in each
            // guarantor's destination account and leaving the loan at 0.
            Assert.All(entries, x => Assert.Equal(4500m, x.PrincipalAttached));
            Assert.All(entries, x => Assert.Equal(-4500m, PrincipalBalance(x.DestinationCustomerAccountId)));
            Assert.Equal(0m, PrincipalBalance(loanAccountDTO.Id));

            // Relief returns the full 9000 to the loan account and marks each entry Relieved.
            Assert.True(_service.RelieveLoanGuarantors(entries, 0, Fixture.ServiceHeader));

            Assert.Equal(-9000m, PrincipalBalance(loanAccountDTO.Id));
            Assert.All(entries, x => Assert.Equal((int)LoanGuarantorAttachmentHistoryEntryStatus.Relieved, _service.FindLoanGuarantorAttachmentHistoryEntry(x.Id, Fixture.ServiceHeader).Status));
        }

        [Fact]
        public void ProportionalModeSharesTheLoanByTheAmountsGuaranteed()
        {
            var lastName = "Njoroge" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var loanAccountDTO = AddDefaultedLoan(lastName);

            // A third active guarantor at 3000 makes the weights 6000, 6000 and 3000.
            Fixture.Add(LoanGuarantorFactory.CreateLoanGuarantor(BackOfficeTestData.AddCustomer("Mercy", "Achieng").Id, loanAccountDTO.CustomerId, loanAccountDTO.CustomerAccountTypeTargetProductId, loanAccountDTO.LoanCaseId, 0m, 0m, 3000m, 0m, 0d, 1));

            Assert.True(Attach(loanAccountDTO, "FullyActive"));

            var history = _service.FindLoanGuarantorAttachmentHistories(DateTime.Today, DateTime.Today.AddDays(1), lastName, (int)CustomerFilter.Name, 0, 10, Fixture.ServiceHeader).PageCollection.Single();

            // Of 15000 guaranteed, 6000/15000 of 9000 is 3600 and 3000/15000 of 9000 is 1800; the
            // three amounts add back to 9000.
            Assert.Equal(new[] { 1800m, 3600m, 3600m }, _service.FindLoanGuarantorAttachmentHistoryEntriesByLoanGuarantorAttachmentHistoryId(history.Id, Fixture.ServiceHeader).Select(x => x.PrincipalAttached).OrderBy(x => x));
            Assert.Equal(0m, PrincipalBalance(loanAccountDTO.Id));
        }

        [Fact]
        public void GuarantorsOutsideTheMembershipStatusesTakeNothing()
        {
            var loanAccountDTO = AddDefaultedLoan("Kiprop");

            // No guarantor is Withdrawn, so attachment returns false and the loan keeps its -9000.
            Assert.False(Attach(loanAccountDTO, "Withdrawn"));
            Assert.Equal(-9000m, PrincipalBalance(loanAccountDTO.Id));
        }
    }
}
