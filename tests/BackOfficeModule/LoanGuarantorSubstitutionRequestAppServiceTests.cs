/*
 * Checks guarantor substitution requests end to end against the loan guarantor records. Each test
 * builds a loan product, a loanee, the current guarantor and a substitute, and registers the
 * guarantor through the loan guarantor service. It then files a substitution request whose single
 * entry points at that guarantor row. Submitting with SaveAndSubmit is expected to swap the
 * guarantors at once, and the assertions inspect the guarantor list read back for the same loanee
 * and product.
 */
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class LoanGuarantorSubstitutionRequestAppServiceTests
    {
        /// <summary>
        /// Resolved per test instance; xUnit creates a new instance of the class for each test, so
        /// no field state carries between tests.
        /// </summary>
        private readonly ILoanGuarantorSubstitutionRequestAppService _service = Fixture.Resolve<ILoanGuarantorSubstitutionRequestAppService>();

        [Fact]
        public void SubmittedRequestReplacesTheGuarantor()
        {
            var loanGuarantorAppService = Fixture.Resolve<ILoanGuarantorAppService>();

            var loanProduct = BackOfficeTestData.AddLoanProduct("School fees loan");
            var loanee = BackOfficeTestData.AddCustomer("Ann", "Njeri");
            var guarantor = BackOfficeTestData.AddCustomer("Paul", "Otieno");
            var substitute = BackOfficeTestData.AddCustomer("Grace", "Wambui");

            // The substitution entry refers to the guarantor row's Id, not to the guarantor
            // customer's Id.
            var loanGuarantor = loanGuarantorAppService.AddNewLoanGuarantor(new LoanGuarantorDTO { CustomerId = guarantor.Id, LoaneeCustomerId = loanee.Id, LoanProductId = loanProduct.Id, AmountGuaranteed = 30000m }, Fixture.ServiceHeader);

            // The anonymous object's member names match the parameter names of
            // AddNewLoanGuarantorSubstitutionRequest, as the direct call in the next test shows.
            // The service header is not passed among them.
            var request = Fixture.Command<LoanGuarantorSubstitutionRequestDTO>("ILoanGuarantorSubstitutionRequestAppService.AddNewLoanGuarantorSubstitutionRequest", new
            {
                loanGuarantorSubstitutionRequestDTO = new LoanGuarantorSubstitutionRequestDTO { BranchId = System.Guid.NewGuid(), CustomerId = loanee.Id, Remarks = "Guarantor retired" },
                loanGuarantorSubstitutionRequestEntryCollection = new List<LoanGuarantorSubstitutionRequestEntryDTO> { new LoanGuarantorSubstitutionRequestEntryDTO { LoanGuarantorId = loanGuarantor.Id, SubstituteCustomerId = substitute.Id, Reference = "Letter 12" } },
                loanGuarantorSubstitutionRegistrationOption = (int)LoanGuarantorSubstitutionRegistrationOption.SaveAndSubmit,
            });

            Assert.Equal((int)LoanGuarantorSubstitutionRequestStatus.Submitted, request.Status);

            // Both the replaced and the new guarantor are expected back for this loanee and
            // product, so rows are told apart by CustomerId.
            var guarantors = loanGuarantorAppService.FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(loanee.Id, loanProduct.Id, Fixture.ServiceHeader);

            Assert.Equal((int)LoanGuarantorStatus.Inactive, guarantors.Single(x => x.CustomerId == guarantor.Id).Status);
            Assert.Equal((int)LoanGuarantorStatus.Active, guarantors.Single(x => x.CustomerId == substitute.Id).Status);
            // The substitute takes over the full 30000 guaranteed by the replaced guarantor.
            Assert.Equal(30000m, guarantors.Single(x => x.CustomerId == substitute.Id).AmountGuaranteed);
        }

        [Fact]
        public void SubmittingAgainAddsNoSecondSubstitute()
        {
            var loanGuarantorAppService = Fixture.Resolve<ILoanGuarantorAppService>();

            var loanProduct = BackOfficeTestData.AddLoanProduct("Housing loan");
            var loanee = BackOfficeTestData.AddCustomer("Faith", "Achieng");
            var guarantor = BackOfficeTestData.AddCustomer("Joseph", "Kariuki");
            var substitute = BackOfficeTestData.AddCustomer("Mercy", "Jepkosgei");

            var loanGuarantor = loanGuarantorAppService.AddNewLoanGuarantor(new LoanGuarantorDTO { CustomerId = guarantor.Id, LoaneeCustomerId = loanee.Id, LoanProductId = loanProduct.Id, AmountGuaranteed = 40000m }, Fixture.ServiceHeader);

            // Used only for the first submission; the resubmission reads its entries back from the
            // service instead.
            var entries = new List<LoanGuarantorSubstitutionRequestEntryDTO> { new LoanGuarantorSubstitutionRequestEntryDTO { LoanGuarantorId = loanGuarantor.Id, SubstituteCustomerId = substitute.Id, Reference = "Letter 14" } };

            var request = _service.AddNewLoanGuarantorSubstitutionRequest(new LoanGuarantorSubstitutionRequestDTO { BranchId = System.Guid.NewGuid(), CustomerId = loanee.Id, Remarks = "Guarantor relocated" }, entries, (int)LoanGuarantorSubstitutionRegistrationOption.SaveAndSubmit, Fixture.ServiceHeader);

            // Submits the already submitted request again with its stored entries. The update
            // still reports success, so the rule has to be checked on the guarantor list, not on
            // the return value.
            Assert.True(_service.UpdateLoanGuarantorSubstitutionRequest(request, _service.FindLoanGuarantorSubstitutionRequestEntries(Fixture.ServiceHeader, request.Id), (int)LoanGuarantorSubstitutionRegistrationOption.SaveAndSubmit, Fixture.ServiceHeader));

            var guarantors = loanGuarantorAppService.FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(loanee.Id, loanProduct.Id, Fixture.ServiceHeader);

            // Exactly one guarantor row may exist for the substitute customer after both
            // submissions, so the second submission must not repeat the swap.
            Assert.Single(guarantors, x => x.CustomerId == substitute.Id);
        }
    }
}
