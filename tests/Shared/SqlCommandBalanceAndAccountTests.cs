/*
 * Checks the balance and account lookups of ISqlCommandAppService against rows written through the
 * program's own services. The first test posts a deposit and a withdrawal between a new savings
 * account and a fresh suspense G/L account. It then reads the book, available, G/L and closing
 * balances and the last withdrawal date. The second test builds a member with an employer, credit
 * type, payroll number, alternate channel and two loan cases, plus another customer on the same
 * loan product. Each lookup is then checked to narrow down to the member's loan account or case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AlternateChannelAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CreditTypeAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Tests.BackOfficeModule;
using Valrezo.EntityFramework.Interfaces;
using Xunit;

namespace Tests.Shared
{
    /// <summary>
    /// SqlCommandAppService's balances and finds of customer accounts, answered by the stored procedures through the
    /// SQL Server stand-in.
    /// </summary>
    public class SqlCommandBalanceAndAccountTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so this is resolved once per test.
        /// </summary>
        private readonly ISqlCommandAppService _service = Fixture.Resolve<ISqlCommandAppService>();

        [Fact]
        public async Task BalancesAreThoseOfThePostings()
        {
            // A fresh G/L account keeps the suspense balance limited to this test's postings.
            var suspense = PostingTests.NewChartOfAccount(4901, "Closing Suspense");
            var customerAccountDTO = Fixture.Resolve<ICustomerAccountAppService>().AddNewCustomerAccount(new CustomerAccountDTO { CustomerId = Seeded.CustomerId, BranchId = Seeded.BranchId, CustomerAccountTypeProductCode = (int)ProductCode.Savings, CustomerAccountTypeTargetProductId = Seeded.SavingsProductId }, Fixture.ServiceHeader);
            var posting = Fixture.Resolve<IJournalEntryPostingService>();
            var deposit = JournalFactory.CreateJournal(null, Seeded.PostingPeriodId, Seeded.BranchId, null, 1000m, "Deposit", "Test", "REF", 0, (int)SystemTransactionCode.EmolumentBatch, DateTime.Today, Fixture.ServiceHeader);
            // Deposit of 1000: credits the savings product account 2010 for the customer account
            // and debits suspense.
            posting.PerformDoubleEntry(deposit, Seeded.Id(2010), suspense.Id, customerAccountDTO, null);
            var withdrawal = JournalFactory.CreateJournal(null, Seeded.PostingPeriodId, Seeded.BranchId, null, 300m, "Withdrawal", "Test", "REF", 0, (int)SystemTransactionCode.EmolumentBatch, DateTime.Today, Fixture.ServiceHeader);
            // Withdrawal of 300: credits suspense and debits 2010 for the customer account. That
            // leaves 700 on the account and −1000 + 300 = −700 on suspense.
            posting.PerformDoubleEntry(withdrawal, suspense.Id, Seeded.Id(2010), null, customerAccountDTO);
            posting.BulkSave(Fixture.ServiceHeader, null, new List<Journal> { deposit, withdrawal });
            int count;
            using (Fixture.Resolve<IDbContextScopeFactory>().CreateReadOnly())
            {
                // Counts every chart of account, so the closing balances below can be shown to
                // hold one row per account, whether posted to or not.
                count = Fixture.Resolve<IRepository<ChartOfAccount>>().AllMatching(new DirectSpecification<ChartOfAccount>(x => true), Fixture.ServiceHeader).Count;
            }

            // Both postings are dated today, so a cut-off of tomorrow includes them and a cut-off
            // of yesterday gives 0.
            Assert.Equal(700m, await _service.FindCustomerAccountBookBalanceAsync(customerAccountDTO, 1, DateTime.Today.AddDays(1), Fixture.ServiceHeader));
            Assert.Equal(0m, await _service.FindCustomerAccountBookBalanceAsync(customerAccountDTO, 1, DateTime.Today.AddDays(-1), Fixture.ServiceHeader));
            Assert.Equal(700m, await _service.FindCustomerAccountAvailableBalanceAsync(customerAccountDTO, DateTime.Today.AddDays(1), Fixture.ServiceHeader));
            Assert.Equal(-700m, await _service.FindGlAccountBalanceAsync(suspense.Id, DateTime.Today.AddDays(1), 0, Fixture.ServiceHeader));
            // Only DurationEndDate of the period DTO is set.
            var closingBalances = _service.FindGlAccountClosingBalances(new PostingPeriodDTO { DurationEndDate = DateTime.Today }, Fixture.ServiceHeader);
            Assert.Equal(count, closingBalances.Count);
            var closing = closingBalances.Single(x => x.ChartOfAccountId == suspense.Id);
            // Comparing object arrays checks the code, name and balance in one assert.
            Assert.Equal(new object[] { 4901, "Closing Suspense", -700m }, new object[] { closing.AccountCode, closing.AccountName, closing.Balance });
            // The withdrawal posted today is the last one.
            Assert.Equal(DateTime.Today, _service.CheckCustomerAccountLastWithdrawalDate(customerAccountDTO.Id, Fixture.ServiceHeader));
        }

        [Fact]
        public async Task AccountsAreFoundByProductPayrollNumberCreditTypeCustomerAndEmployer()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Check-off loan");
            var employer = await Fixture.Resolve<IEmployerAppService>().AddNewEmployerAsync(new EmployerDTO { Description = "Water Company" }, Fixture.ServiceHeader);
            // The member is created directly with the employer set, so the employer lookups can
            // reach its account.
            var member = Fixture.Add(new Customer { Individual = new Individual(1, 1, 1, "Wanjiru", "Kamau", new DateTime(1980, 1, 1), 1, 1, "27001122", null, 1, 1, null, 1, null, 0, null, 60), EmployerId = employer.Id });
            var other = BackOfficeTestData.AddCustomer("Otieno", "Odhiambo");
            var account = BackOfficeTestData.AddLoanAccount(member, loanProduct, null);
            // A second loan account on the same product for another customer, which every narrower
            // lookup below must leave out.
            BackOfficeTestData.AddLoanAccount(other, loanProduct, null);
            var creditType = Fixture.Add(new CreditType { Description = "Water Company check-off" });
            // Links the credit type to the member.
            Fixture.Resolve<ICustomerAppService>().UpdateCreditTypes(member.Id, new List<CreditTypeDTO> { new CreditTypeDTO { Id = creditType.Id } }, Fixture.ServiceHeader);
            var payrollNumbers = Fixture.Resolve<IPayrollNumberAppService>();
            var payrollNumberType = payrollNumbers.AddNewPayrollNumberType(new PayrollNumberTypeDTO { Description = "Water Company" }, Fixture.ServiceHeader);
            // A payroll reference under the new payroll number type, matched by the lookup below.
            payrollNumbers.UpdatePayrollNumbers(member.Id, new List<PayrollNumberDTO> { new PayrollNumberDTO { CustomerId = member.Id, PayrollNumberTypeId = payrollNumberType.Id, Reference = "WC-0042" } }, Fixture.ServiceHeader);
            // An alternate channel of type 1 on the loan account, found below by its reference and
            // type.
            Fixture.Add(AlternateChannelFactory.CreateAlternateChannel(account.Id, 1, "254700000042", DateTime.Today, DateTime.Today.AddYears(1), 5000m, null));
            var branch = Seed.Branch("Check-off");
            var loanProductDTO = Fixture.Resolve<ILoanProductAppService>().FindLoanProduct(loanProduct.Id, Fixture.ServiceHeader);
            // Two loan cases of 3000 and 9000 at the new branch. The second is the latest, and
            // together they total 12000.
            Fixture.Resolve<ILoanCaseAppService>().AddNewLoanCase(new LoanGuarantorDTO { CustomerId = member.Id, CustomerBranchId = branch.Id }, loanProductDTO, 6, 3000m, "First", "Loan#1", Fixture.ServiceHeader);
            var latest = Fixture.Resolve<ILoanCaseAppService>().AddNewLoanCase(new LoanGuarantorDTO { CustomerId = member.Id, CustomerBranchId = branch.Id }, loanProductDTO, 6, 9000m, "Second", "Loan#2", Fixture.ServiceHeader);
            // Asserts that a lookup returns exactly one account and gives its id.
            Func<List<CustomerAccountDTO>, Guid> single = accounts => Assert.Single(accounts).Id;

            Assert.Equal(member.Id, (await _service.FindCustomerAccountByIdAsync(account.Id, Fixture.ServiceHeader)).CustomerId);
            // Both loan accounts on the product are found.
            Assert.Equal(2, _service.FindCustomerAccountsByTargetProductId(loanProduct.Id, Fixture.ServiceHeader).Count);
            Assert.Equal(account.Id, single(_service.FindCustomerAccountsByTargetProductIdAndPayrollNumberTypeId(loanProduct.Id, payrollNumberType.Id, "WC-0042", Fixture.ServiceHeader)));
            Assert.Equal(account.Id, single(_service.FindCustomerAccountsByCreditTypeAndProduct(creditType.Id, loanProduct.Id, Fixture.ServiceHeader)));
            Assert.Equal(account.Id, single(_service.FindCustomerAccountsGivenCreditTypeAndLoanProduct(creditType.Id, loanProduct.Id, Fixture.ServiceHeader)));
            Assert.Equal(account.Id, single(_service.FindCustomerAccountsByCustomerAndProduct(member.Id, loanProduct.Id, Fixture.ServiceHeader)));
            Assert.Equal(account.Id, single(_service.FindCustomerAccountsGivenEmployerAndLoanProduct(employer.Id, loanProduct.Id, Fixture.ServiceHeader)));
            Assert.Equal(account.Id, single(_service.FindPaginatedCustomerAccountsByEmployerAndProduct(employer.Id, loanProduct.Id, 1, 10, Fixture.ServiceHeader)));
            // Page 2 with page size 10 is empty, since only one account matches.
            Assert.Empty(_service.FindPaginatedCustomerAccountsByEmployerAndProduct(employer.Id, loanProduct.Id, 2, 10, Fixture.ServiceHeader));
            Assert.Equal(account.Id, Assert.Single(await _service.FindAlternateChannelsByReferenceAndTypeAsync("254700000042", 1, Fixture.ServiceHeader)).CustomerAccountId);
            Assert.Equal(latest.Id, _service.FindLastLoanCaseByCustomerId(member.Id, loanProduct.Id, Fixture.ServiceHeader).Id);
            // 3000 + 9000 at the new branch between today and tomorrow.
            Assert.Equal(12000m, _service.FindDisbursedLoanCasesValue(loanProduct.Id, branch.Id, DateTime.Today, DateTime.Today.AddDays(1), Fixture.ServiceHeader));
        }
    }
}
