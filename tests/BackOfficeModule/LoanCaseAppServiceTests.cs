/*
 * Adds a loan case for a guarantor customer on a freshly made product and checks the terms the
 * case takes on, its document reference, and the two customer-based searches. The term passed in
 * overrides the product's own term, while the payment frequency comes from the product.
 */
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class LoanCaseAppServiceTests
    {
        private readonly ILoanCaseAppService _service = Fixture.Resolve<ILoanCaseAppService>();

        [Fact]
        public void GuarantorLoanIsGrantedOnTheProductsTerms()
        {
            var loanProduct = BackOfficeTestData.AddLoanProduct("Attached loan");
            var customer = BackOfficeTestData.AddCustomer("Moses", "Ouma");
            var loanProductDTO = Fixture.Resolve<ILoanProductAppService>().FindLoanProduct(loanProduct.Id, Fixture.ServiceHeader);

            // The term passed in is 6 months and the amount is 9000. The product made above has a
            // 12-month term and 12 payments a year.
            var loanCase = _service.AddNewLoanCase(new LoanGuarantorDTO { CustomerId = customer.Id }, loanProductDTO, 6, 9000m, "Attachment", "Loan#1", Fixture.ServiceHeader);

            Assert.Equal(9000m, loanCase.ApprovedAmount);
            Assert.Equal(6, loanCase.LoanRegistrationTermInMonths);
            // The term comes from the argument, 6 rather than the product's 12. The frequency of
            // 12 comes from the product.
            Assert.Equal(12, loanCase.LoanRegistrationPaymentFrequencyPerYear);
            // The document reference number is expected to contain the padded serial number.
            Assert.Contains(loanCase.PaddedSerialNumber, loanCase.DocumentReferenceNumber);

            // Exactly one case for this customer and product is expected to meet the granted
            // threshold condition.
            Assert.Single(_service.FindLoanCasesByCustomerIdAndLoanProductIdAndAuxiliaryLoanCondition(customer.Id, loanProduct.Id, (int)AuxiliaryLoanCondition.LoanCaseGrantedThreshold, Fixture.ServiceHeader));
            // The new case is not counted among the customer's cases in process.
            Assert.Empty(_service.FindLoanCasesByCustomerIdInProcess(customer.Id, Fixture.ServiceHeader));
        }
    }
}
