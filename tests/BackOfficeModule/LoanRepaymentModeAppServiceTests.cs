/*
 * Tests loan repayment modes and their employer-and-product mappings. A mode is added, mappings
 * for it are written with UpdateLoanRepaymentModeMappings, and both the default-mode lookup and
 * the mapping list read them back. One test adds the mode through Fixture.Command by method name;
 * the other calls the service directly.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Xunit;

namespace Tests.BackOfficeModule
{
    public class LoanRepaymentModeAppServiceTests
    {
        private readonly ILoanRepaymentModeAppService _service = Fixture.Resolve<ILoanRepaymentModeAppService>();

        [Fact]
        public void MappedModeIsTheDefaultForItsEmployerAndProduct()
        {
            var mode = Fixture.Command<LoanRepaymentModeDTO>("ILoanRepaymentModeAppService.AddNewLoanRepaymentMode", new { loanRepaymentModeDTO = new LoanRepaymentModeDTO { CreditTypeId = Guid.NewGuid(), Description = "Check-off", StandingOrderTrigger = 1 } });

            var employerId = Guid.NewGuid();
            var loanProductId = Guid.NewGuid();

            // The employer and product Ids are random, so no other mode can already be mapped to
            // this pair.
            _service.UpdateLoanRepaymentModeMappings(mode.Id, new List<LoanRepaymentModeMappingDTO> { new LoanRepaymentModeMappingDTO { LoanRepaymentModeId = mode.Id, EmployerId = employerId, LoanProductId = loanProductId } }, Fixture.ServiceHeader);

            Assert.Equal(mode.Id, _service.FindDefaultLoanRepaymentMode(employerId, loanProductId, Fixture.ServiceHeader).Id);
            // The same employer with an unmapped product yields no default, so the lookup needs
            // both Ids to match.
            Assert.Null(_service.FindDefaultLoanRepaymentMode(employerId, Guid.NewGuid(), Fixture.ServiceHeader));
        }

        [Fact]
        public void UpdatingMappingsRemovesTheOmittedOnes()
        {
            var mode = _service.AddNewLoanRepaymentMode(new LoanRepaymentModeDTO { CreditTypeId = Guid.NewGuid(), Description = "Cash", StandingOrderTrigger = 2 }, Fixture.ServiceHeader);

            var first = new LoanRepaymentModeMappingDTO { LoanRepaymentModeId = mode.Id, EmployerId = Guid.NewGuid(), LoanProductId = Guid.NewGuid() };
            var second = new LoanRepaymentModeMappingDTO { LoanRepaymentModeId = mode.Id, EmployerId = Guid.NewGuid(), LoanProductId = Guid.NewGuid() };

            // The second call passes only the second mapping. The list is taken as the full set
            // for the mode, so the first mapping is expected to be removed.
            _service.UpdateLoanRepaymentModeMappings(mode.Id, new List<LoanRepaymentModeMappingDTO> { first, second }, Fixture.ServiceHeader);
            _service.UpdateLoanRepaymentModeMappings(mode.Id, new List<LoanRepaymentModeMappingDTO> { second }, Fixture.ServiceHeader);

            var mappings = _service.FindLoanRepaymentModeMappings(mode.Id, Fixture.ServiceHeader);

            Assert.Single(mappings);
            // The surviving mapping is identified by its random employer Id.
            Assert.Equal(second.EmployerId, mappings[0].EmployerId);
        }
    }
}
