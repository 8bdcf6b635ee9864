/*
 * Adds two disbursement modes, marks each as default in turn, and expects only the last one to
 * stay default.
 */
using System;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class LoanDisbursementModeAppServiceTests
    {
        private readonly ILoanDisbursementModeAppService _service = Fixture.Resolve<ILoanDisbursementModeAppService>();

        [Fact]
        public void ModeMadeDefaultReplacesThePreviousDefault()
        {
            // The first mode goes through Fixture.Command and the second through the service
            // directly. Both are updated below through the service.
            var first = Fixture.Command<LoanDisbursementModeDTO>("ILoanDisbursementModeAppService.AddNewLoanDisbursementMode", new { loanDisbursementModeDTO = new LoanDisbursementModeDTO { Description = "To savings" } });
            var second = _service.AddNewLoanDisbursementMode(new LoanDisbursementModeDTO { Description = "To bank" }, Fixture.ServiceHeader);

            first.IsDefault = true;
            _service.UpdateLoanDisbursementMode(first, Fixture.ServiceHeader);

            // Making the second mode default must clear the flag on the first, which was default
            // until now.
            second.IsDefault = true;
            _service.UpdateLoanDisbursementMode(second, Fixture.ServiceHeader);

            // The default lookup returns the second mode, and rereading the first shows its flag
            // was cleared.
            Assert.Equal(second.Id, _service.FindDefaultLoanDisbursementMode(Fixture.ServiceHeader).Id);
            Assert.False(_service.FindLoanDisbursementMode(first.Id, Fixture.ServiceHeader).IsDefault);
        }
    }
}
