/*
 * Checks two results of the financials service: the loan principal a borrower qualifies for under
 * diminishing-balance amortization, and declining-balance depreciation for the first and the last
 * year.
 */
using Application.MainBoundedContext.Services;
using Infrastructure.Crosscutting.Framework.Utils;
using Xunit;

namespace Tests.Shared
{
    public class FinancialsTests
    {
        [Fact]
        public void QualifiedPrincipalOfAnAmortizationModeIsPositiveAndRounded()
        {
            var qualification = Fixture.Resolve<IFinancialsService>().EvaluateQualification((int)InterestCalculationMode.DiminishingBalanceAmortization, 24, 12, 12d, 5300d, (int)RoundingType.AwayFromZero);

            Assert.Equal(112589.95m, qualification.LoanPrincipal);
        }

        [Fact]
        public void DecliningBalanceChargesTheFirstAndTheFinalYear()
        {
            var financials = Fixture.Resolve<IFinancialsService>();

            // Declining balance with cost 1000, salvage 100, a life of 10 years and 10 months in
            // the first year. The last argument of Assert.Equal compares to two decimals.
            Assert.Equal(171.39, financials.DB(1000d, 100d, 10d, 1d, 10), 2);
            Assert.Equal(4.50, financials.DB(1000d, 100d, 10d, 10d, 10), 2);
        }
    }
}
