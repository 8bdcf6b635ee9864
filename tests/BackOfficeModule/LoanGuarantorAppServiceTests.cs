/*
 * Tests the loan guarantor service against the shared Fixture: adding guarantors, finding them by
 * loanee, guarantor or loan case, and evaluating the minimum guarantors and the appraisal factor
 * for a loan product. Each test creates its own loan product and customers through
 * BackOfficeTestData. It then writes rule rows such as guarantor factors, appraisal products and
 * exemptions straight into storage with Fixture.Add before calling the service. The service is
 * expected to read those rows back on its next call with no further setup.
 */
using System;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;

namespace Tests.BackOfficeModule
{
    public class LoanGuarantorAppServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test resolves its own
        /// service from the shared Fixture.
        /// </summary>
        private readonly ILoanGuarantorAppService _service = Fixture.Resolve<ILoanGuarantorAppService>();

        [Fact]
        public void GuarantorIsAttachedToTheLoaneeOnce()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Development loan");
            var loanee = BackOfficeTestData.AddCustomer("Mary", "Atieno");
            var guarantor = BackOfficeTestData.AddCustomer("John", "Kamau");

            // TotalShares of 80000 and AmountGuaranteed of 50000 are stored; only the guaranteed
            // amount is checked below.
            var loanGuarantorDTO = new LoanGuarantorDTO { CustomerId = guarantor.Id, LoaneeCustomerId = loanee.Id, LoanProductId = loanProduct.Id, TotalShares = 80000m, AmountGuaranteed = 50000m };

            // Goes through the named command path rather than the resolved service, passing the
            // DTO under the name loanGuarantorDTO.
            var added = Fixture.Command<LoanGuarantorDTO>("ILoanGuarantorAppService.AddNewLoanGuarantor", new { loanGuarantorDTO });

            // A newly added guarantor starts out Approved.
            Assert.Equal((int)LoanGuarantorStatus.Approved, added.Status);

            var found = _service.FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(loanee.Id, loanProduct.Id, Fixture.ServiceHeader);

            Assert.Single(found);
            // The product description is filled in from the loan product when guarantors are read
            // back.
            Assert.Equal("Development loan", found[0].LoanProductDescription);
            Assert.Equal(50000m, found[0].AmountGuaranteed);

            // Adding the same guarantor, loanee and product a second time is refused.
            Assert.Throws<InvalidOperationException>(() => _service.AddNewLoanGuarantor(loanGuarantorDTO, Fixture.ServiceHeader));
        }

        [Fact]
        public void GuarantorFactorOfTheAmountSetsTheMinimumGuarantors()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Emergency loan");

            // One band: applications from 100000 to 500000 need at least 4 guarantors.
            Fixture.Add(new LoanProductAuxiliaryGuarantorFactor { LoanProductId = loanProduct.Id, AmountAppliedLowerLimit = 100000m, AmountAppliedUpperLimit = 500000m, MinimumGuarantors = 4 });

            Assert.Equal(4, _service.EvaluateLoanApplicationMinimums(loanProduct.Id, 200000m, null, Fixture.ServiceHeader).MinimumGuarantors);
            // 200000 falls inside the band and takes 4; 50000 falls below it and gets 2, the value
            // used when no band matches.
            Assert.Equal(2, _service.EvaluateLoanApplicationMinimums(loanProduct.Id, 50000m, null, Fixture.ServiceHeader).MinimumGuarantors);
        }

        [Fact]
        public void LoaneeTakesTheExemptionOfTheSecondAppraisalProduct()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Appraised loan");
            // The class is flagged to enforce investment product exemptions, and the exemption row
            // below is keyed to it by MembershipClassId.
            var membershipClass = Fixture.Resolve<IMembershipClassAppService>().AddNewMembershipClass(new MembershipClassDTO { Description = "Exempted", EnforceInvestmentProductExemptions = true }, Fixture.ServiceHeader);
            var loanee = RegistryModule.Seed.Customer("Faith", membershipClassId: membershipClass.Id);

            var shares = Fixture.Add(new InvestmentProduct { Code = 31, Description = "Shares", ChartOfAccountId = BackOfficeTestData.AddChartOfAccount("Shares").Id });
            var deposits = Fixture.Add(new InvestmentProduct { Code = 32, Description = "Deposits", ChartOfAccountId = BackOfficeTestData.AddChartOfAccount("Deposits").Id });

            Fixture.Add(new LoanProductAppraisalProduct { LoanProductId = loanProduct.Id, ProductCode = (int)ProductCode.Investment, TargetProductId = shares.Id });
            Fixture.Add(new LoanProductAppraisalProduct { LoanProductId = loanProduct.Id, ProductCode = (int)ProductCode.Investment, TargetProductId = deposits.Id });
            // Only deposits, the second appraisal product, has an exemption for this branch and
            // class, with a multiplier of 5.
            Fixture.Add(new InvestmentProductExemption { InvestmentProductId = deposits.Id, BranchId = Seeded.BranchId, MembershipClassId = membershipClass.Id, AppraisalMultiplier = 5m });
            // The loanee holds a shares account only and has no deposits account.
            Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(loanee.Id, Seeded.BranchId, null, (int)ProductCode.Investment, shares.Id, shares.Code, 1, null));

            // The factor still comes out at 5, taken from the deposits exemption even though the
            // loanee has no account in that product.
            Assert.Equal(5m, _service.EvaluateLoaneeCommitments(loanee.Id, loanProduct.Id, Fixture.ServiceHeader).AppraisalFactor);
        }

        [Fact]
        public void GuaranteesOfACustomerAreListedWithoutBalances()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Asset loan");
            var loanee = BackOfficeTestData.AddCustomer("Esther", "Nduta");
            var guarantor = BackOfficeTestData.AddCustomer("Samuel", "Mutua");

            _service.AddNewLoanGuarantor(new LoanGuarantorDTO { CustomerId = guarantor.Id, LoaneeCustomerId = loanee.Id, LoanProductId = loanProduct.Id, AmountGuaranteed = 20000m }, Fixture.ServiceHeader);

            // Both flags are false, the listing the test name describes as without balances; the
            // 20000 guarantee is still returned.
            var found = _service.FindLoanGuarantorsByCustomerId(guarantor.Id, false, false, Fixture.ServiceHeader);

            Assert.Equal(20000m, Assert.Single(found).AmountGuaranteed);
        }

        [Fact]
        public void GuarantorSeesTheBalanceOfTheLoanCaseItGuarantees()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Business loan");
            var loanee = BackOfficeTestData.AddCustomer("Rose", "Chepkoech");
            var guarantor = BackOfficeTestData.AddCustomer("Daniel", "Omondi");

            // Two loan cases for the same loanee and product, so the balance has to be told apart
            // by case.
            var firstLoanCase = Fixture.Add(LoanCaseFactory.CreateLoanCase(Seeded.BranchId, loanee.Id, loanProduct.Id, 10000m, "First", "First"));
            var secondLoanCase = Fixture.Add(LoanCaseFactory.CreateLoanCase(Seeded.BranchId, loanee.Id, loanProduct.Id, 30000m, "Second", "Second"));

            BackOfficeTestData.Debit(BackOfficeTestData.AddLoanAccount(loanee, loanProduct, firstLoanCase.Id), 10000m, Seeded.PostingPeriodId);
            // Debits show up as negative balances: the two accounts owe 10000 and 30000.
            BackOfficeTestData.Debit(BackOfficeTestData.AddLoanAccount(loanee, loanProduct, secondLoanCase.Id), 30000m, Seeded.PostingPeriodId);

            _service.AddNewLoanGuarantor(new LoanGuarantorDTO { CustomerId = guarantor.Id, LoaneeCustomerId = loanee.Id, LoanProductId = loanProduct.Id, LoanCaseId = secondLoanCase.Id, AmountGuaranteed = 30000m }, Fixture.ServiceHeader);

            var found = _service.FindLoanGuarantorsByLoanCaseId(secondLoanCase.Id, Fixture.ServiceHeader, true);

            // Only the second case's account counts: -30000, not the -40000 of both loans
            // together.
            Assert.Equal(-30000m, Assert.Single(found).LoanBalanceOutstanding);
        }
    }
}
