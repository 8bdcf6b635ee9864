using System;
using System.Collections.Generic;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Xunit;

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

            var attachedLoans = new List<AttachedLoanDTO> { new AttachedLoanDTO { CustomerAccountId = Guid.NewGuid(), CustomerAccountTypeTargetProductDescription = "Old loan", PrincipalBalance = -4000m, InterestBalance = -500m } };

            var result = BackOfficeTestData.Command<LoanProcessDTO>("ILoanProcessAppService.FindLoanProcessPreRequisitesDeductionsSchedule", new { attachedLoans, loanCaseDto = loanCaseDTO });

            Assert.Equal(2, result.DeductionSchedule.Count);
            Assert.Equal(15500m, result.NetDisbursedAmount);
        }

        [Fact]
        public void LockedCustomerIsNotEligible()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Salary advance");
            var customer = BackOfficeTestData.AddCustomer("Agnes", "Moraa");

            using (var scope = Fixture.Resolve<Valrezo.EntityFramework.Interfaces.IDbContextScopeFactory>().Create())
            {
                Fixture.Resolve<Domain.Seedwork.IRepository<Customer>>().Get(customer.Id, Fixture.ServiceHeader).Lock();

                scope.SaveChanges(Fixture.ServiceHeader);
            }

            var exception = Assert.Throws<AggregateException>(() => _service.FindLoanEligibilityPrerequisitesAsync(loanProduct.Id, customer.Id, Fixture.ServiceHeader).Result);

            Assert.Equal("Customer is locked.", exception.InnerException.Message);
        }

        [Fact]
        public void RefusalNamesTheRecordStatus()
        {
            var customer = BackOfficeTestData.AddCustomer("Ruth", "Akinyi");

            var exception = Assert.Throws<AggregateException>(() => _service.FindLoanEligibilityPrerequisitesAsync(Seeded.LoanProductId, customer.Id, Fixture.ServiceHeader).Result);

            Assert.Equal("Customer record status is Default.", exception.InnerException.Message);
        }
    }
}
