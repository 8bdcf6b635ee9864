/*
 * Exercises loan processing prerequisites: the deduction schedule and net disbursement,
 * eligibility refusals, the savings product picked for a customer, and the maximum principal
 * allowed by an auxiliary condition. Records are seeded through the test data helpers or added
 * straight to the store with Fixture.Add. The private Change helper edits a stored customer inside
 * its own context scope before the service reads it. Eligibility is only exposed as a task, so
 * those tests block on Result and unwrap the AggregateException.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.RegistryModule.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;
using Domain.MainBoundedContext.AccountsModule.Aggregates.LoanProductAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;

namespace Tests.BackOfficeModule
{
    public class LoanProcessAppServiceTests
    {
        private readonly ILoanProcessAppService _service = Fixture.Resolve<ILoanProcessAppService>();

        [Fact]
        public void AttachedLoansAreDeductedFromTheApprovedAmount()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Top-up loan");
            var customer = BackOfficeTestData.AddCustomer("James", "Kiprono");

            var loanCaseDTO = new LoanCaseDTO { CustomerId = customer.Id, LoanProductId = loanProduct.Id, ApprovedAmount = 20000m };

            // The attached loan carries a principal of -4000 and interest of -500, and the
            // assertions below expect both to be taken off the approved amount.
            var attachedLoans = new List<AttachedLoanDTO> { new AttachedLoanDTO { CustomerAccountId = Guid.NewGuid(), CustomerAccountTypeTargetProductDescription = "Old loan", PrincipalBalance = -4000m, InterestBalance = -500m } };

            var result = Fixture.Command<LoanProcessDTO>("ILoanProcessAppService.FindLoanProcessPreRequisitesDeductionsSchedule", new { attachedLoans, loanCaseDto = loanCaseDTO });

            // Two schedule lines fit one for the attached principal and one for its interest, and
            // the net is 20000 − 4000 − 500 = 15500.
            Assert.Equal(2, result.DeductionSchedule.Count);
            Assert.Equal(15500m, result.NetDisbursedAmount);
        }

        [Fact]
        public void LockedCustomerIsNotEligible()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Salary advance");
            var customer = BackOfficeTestData.AddCustomer("Agnes", "Moraa");

            // Locks the stored customer rather than the local object, so the service sees the lock
            // when it loads the customer.
            Change(customer, c => c.Lock());

            // Reading Result on a faulted task throws AggregateException, so the service's own
            // exception sits in InnerException.
            var exception = Assert.Throws<AggregateException>(() => _service.FindLoanEligibilityPrerequisitesAsync(loanProduct.Id, customer.Id, Fixture.ServiceHeader).Result);

            Assert.Equal("Customer is locked.", exception.InnerException.Message);
        }

        [Fact]
        public void RefusalNamesTheRecordStatus()
        {
            var customer = BackOfficeTestData.AddCustomer("Ruth", "Akinyi");

            // A freshly added customer keeps the Default record status. The seeded loan product is
            // expected to refuse that status with a message that names it.
            var exception = Assert.Throws<AggregateException>(() => _service.FindLoanEligibilityPrerequisitesAsync(Seeded.LoanProductId, customer.Id, Fixture.ServiceHeader).Result);

            Assert.Equal("Customer record status is Default.", exception.InnerException.Message);
        }

        [Fact]
        public void RefusalNamesTheMembershipStatus()
        {
            var customer = BackOfficeTestData.AddCustomer("Grace", "Wanjiru", CustomerMembershipStatus.Withdrawn);

            // Verifying the record gets past the record-status refusal seen in the previous test,
            // so the refusal here has to come from the Withdrawn membership status.
            Change(customer, c => c.RecordStatus = (int)RecordStatus.Verified);

            var exception = Assert.Throws<AggregateException>(() => _service.FindLoanEligibilityPrerequisitesAsync(Seeded.LoanProductId, customer.Id, Fixture.ServiceHeader).Result);

            Assert.Equal("Customer membership status is Withdrawn.", exception.InnerException.Message);
        }

        [Fact]
        public void MemberOfAClassWithoutProductsTakesTheDefaultSavingsProduct()
        {
            var membershipClass = Fixture.Resolve<IMembershipClassAppService>().AddNewMembershipClass(new MembershipClassDTO { Description = "Ordinary" }, Fixture.ServiceHeader);
            // The new membership class has no products of its own, which is the case where the
            // default savings product is expected to be chosen.
            var customer = RegistryModule.Seed.Customer("Peter", membershipClassId: membershipClass.Id);

            // Opens a savings account on the seeded savings product, so the customer holds the
            // product that the lookup below should return.
            Fixture.Add(CustomerAccountFactory.CreateCustomerAccount(customer.Id, Seeded.BranchId, null, (int)ProductCode.Savings, Seeded.SavingsProductId, 1, 1, null));

            Assert.Equal(Seeded.SavingsProductId, _service.FindLoanProcessPreRequisitesSavingsProduct(customer.Id, Seeded.LoanProductId, Fixture.ServiceHeader).Id);

            var loanCaseDTO = new LoanCaseDTO { CustomerId = customer.Id, CustomerMembershipClassId = membershipClass.Id, LoanProductId = Seeded.LoanProductId, ApprovedAmount = 20000m };

            // With no attached loans there is nothing to deduct, so the whole approved 20000 is
            // expected as the net amount.
            var result = Fixture.Command<LoanProcessDTO>("ILoanProcessAppService.FindLoanProcessPreRequisitesDeductionsSchedule", new { attachedLoans = new List<AttachedLoanDTO>(), loanCaseDto = loanCaseDTO });

            Assert.Equal(20000m, result.NetDisbursedAmount);
        }

        /// <summary>
        /// Applies an edit to the stored copy of a customer. The passed customer supplies only its
        /// Id, the repository loads the entity inside a new context scope, and SaveChanges on that
        /// scope persists the edit before the scope is disposed.
        /// </summary>
        private static void Change(Customer customer, Action<Customer> change)
        {
            using (var scope = Fixture.Resolve<Valrezo.EntityFramework.Interfaces.IDbContextScopeFactory>().Create())
            {
                change(Fixture.Resolve<Domain.Seedwork.IRepository<Customer>>().Get(customer.Id, Fixture.ServiceHeader));

                scope.SaveChanges(Fixture.ServiceHeader);
            }
        }

        [Fact]
        public void GrantedLoanThresholdSetsTheMaximumPrincipalAmount()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Top-up on a granted loan");
            var grantedLoanProduct = BackOfficeTestData.AddLoanProduct("Granted loan");
            var customer = BackOfficeTestData.AddCustomer("Brian", "Wekesa");

            // Caps the new loan at 50 percent of what the customer holds on the granted loan
            // product.
            Fixture.Add(new LoanProductAuxiliaryCondition { LoanProductId = loanProduct.Id, Condition = (int)AuxiliaryLoanCondition.LoanCaseGrantedThreshold, TargetLoanProductId = grantedLoanProduct.Id, MaximumEligiblePercentage = 50m });

            var loanCase = LoanCaseFactory.CreateLoanCase(Seeded.BranchId, customer.Id, grantedLoanProduct.Id, 20000m, "Granted", "Granted");
            // Marks the granted case Active before it is stored, which is the state in which this
            // test expects the threshold to count it.
            loanCase.Status = (int)LoanCaseStatus.Active;
            Fixture.Add(loanCase);

            var result = Fixture.Command<LoanProcessDTO>("ILoanProcessAppService.FindLoanProcessPreRequisitesMaximumPrincipalAmountAndMaximumPercentageAsync", new { loanProductId = loanProduct.Id, customerId = customer.Id });

            // 50 percent of the 20000 granted case gives the 10000 maximum.
            Assert.Equal(10000m, result.LoanCaseDTO.LoanRegistrationMaximumAmount);
        }
    }
}
