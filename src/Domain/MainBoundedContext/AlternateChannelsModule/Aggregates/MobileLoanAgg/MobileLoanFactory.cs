/*
 * Creates a MobileLoan from its loan product, optional disbursement mode, description, term and
 * rate, then gives it a new identity. Code is not set here and stays 0, and
 * DeployToAlternateChannelAccount starts false.
 */
using System;

namespace Domain.MainBoundedContext.AlternateChannelsModule.Aggregates.MobileLoanAgg
{
    public static class MobileLoanFactory
    {
        public static MobileLoan CreateMobileLoan(Guid loanProductId, Guid? loanDisbursementModeId, string description, int termInMonths, decimal annualPercentageRate)
        {
            var mobileLoan = new MobileLoan
            {
                LoanProductId = loanProductId,
                LoanDisbursementModeId = loanDisbursementModeId,
                Description = description,
                TermInMonths = termInMonths,
                AnnualPercentageRate = annualPercentageRate
            };

            mobileLoan.GenerateNewIdentity();

            return mobileLoan;
        }
    }
}
