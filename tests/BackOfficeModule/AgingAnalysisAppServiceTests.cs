/*
 * Checks how the aging analysis works out a loan's arrears position from its straight-line
 * repayment schedule and the account's principal balance. The test first creates and activates a
 * risk classification mode whose schedule maps days past due to a classification. It then saves an
 * active loan case disbursed a little over three months earlier and evaluates a DTO whose balance
 * shows repayment ahead of schedule. The evaluation writes its results into that DTO, and the test
 * reads them back from it.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.BackOfficeModule
{
    /// <summary>
    /// Sharing the "RiskClassification" collection makes xUnit run this class one test at a time
    /// alongside the other classes in that collection. That matters because the test changes which
    /// risk classification mode is active.
    /// </summary>
    [Collection("RiskClassification")]
    public class AgingAnalysisAppServiceTests
    {
        private readonly IAgingAnalysisAppService _service = Fixture.Resolve<IAgingAnalysisAppService>();

        [Fact]
        public void LoanRepaidAheadOfScheduleIsPrepaidAndPerforming()
        {
            var riskClassificationModeAppService = Fixture.Resolve<IRiskClassificationModeAppService>();

            // Zero to 30 days past due maps to classification 1. Thirty-one days and over maps to
            // classification 2. A unique description keeps repeated runs from clashing.
            var mode = riskClassificationModeAppService.AddNewRiskClassificationMode(new RiskClassificationModeDTO { Description = "Aging " + Guid.NewGuid().ToString("N"), NegligibleBalance = 10m },
                new List<RiskClassificationScheduleDTO>
                {
                    new RiskClassificationScheduleDTO { DaysPastDueLowerLimit = 0, DaysPastDueUpperLimit = 30, Classification = 1, Provisioning = 1 },
                    new RiskClassificationScheduleDTO { DaysPastDueLowerLimit = 31, DaysPastDueUpperLimit = 9999, Classification = 2, Provisioning = 50 },
                }, Fixture.ServiceHeader);

            // The mode is saved first and only marked active through the update. The expected
            // classification 1 comes from this mode's first band.
            mode.IsActive = true;
            riskClassificationModeAppService.UpdateRiskClassificationMode(mode, Fixture.ServiceHeader);

            var loanProduct = BackOfficeTestData.AddLoanProduct("Aging loan");
            var customer = BackOfficeTestData.AddCustomer("Lucy", "Chebet");

            // 12000 over 12 monthly instalments on a straight line is 1000 of principal a month.
            var loanCase = LoanCaseFactory.CreateLoanCase(Guid.NewGuid(), customer.Id, loanProduct.Id, 12000m, "Aging", "Aging");
            loanCase.LoanRegistrationTermInMonths = 12;
            loanCase.LoanRegistrationPaymentFrequencyPerYear = 12;
            loanCase.LoanInterestCalculationMode = (int)InterestCalculationMode.StraightLine;
            // Three months and five days back means three instalments are due, so 3000 of
            // principal should have been repaid by today.
            loanCase.DisbursedDate = DateTime.Today.AddMonths(-3).AddDays(-5);
            loanCase.Status = (int)LoanCaseStatus.Active;
            Fixture.Add(loanCase);

            // The balance is negative for a debit loan, so -6000 means 6000 has been repaid.
            var customerAccountDTO = new CustomerAccountDTO { Id = Guid.NewGuid(), LoanCaseId = loanCase.Id, PrincipalBalance = -6000m };

            _service.EvaluateLoanArrearsPosition(customerAccountDTO, DateTime.Today, Fixture.ServiceHeader);

            // The expected balance is -(12000 - 3000) = -9000. The actual -6000 is 3000 ahead of
            // it, which gives the prepaid amount. With no arrears, days past due stay at 0, which
            // falls in the first band.
            Assert.Equal(-9000m, customerAccountDTO.LoanBalanceExpected);
            Assert.Equal(3000m, customerAccountDTO.LoanPrepaidAmount);
            Assert.Equal(0, customerAccountDTO.LoanDefaultTimeline);
            Assert.Equal(1, customerAccountDTO.LoanClassification);
            Assert.Equal(12000m, customerAccountDTO.LoanTotalPrincipalPayment);
        }
    }
}
