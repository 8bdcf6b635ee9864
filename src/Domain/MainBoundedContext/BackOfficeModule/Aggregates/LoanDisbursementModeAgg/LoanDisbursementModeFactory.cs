/*
 * Creates a disbursement mode with a new identity and its product, account, description and
 * category. Both ids may be null.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeAgg
{
    public static class LoanDisbursementModeFactory
    {
        public static LoanDisbursementMode CreateLoanDisbursementMode(Guid? savingsProductId, Guid? chartOfAccountId, string description, int disbursementCategory)
        {
            var loanDisbursementMode = new LoanDisbursementMode();

            loanDisbursementMode.GenerateNewIdentity();

            loanDisbursementMode.SavingsProductId = savingsProductId;

            loanDisbursementMode.ChartOfAccountId = chartOfAccountId;

            loanDisbursementMode.Description = description;

            loanDisbursementMode.DisbursementCategory = disbursementCategory;

            // IsDefault, IsLocked and RecoverSundryArrearages are not set here, so they start
            // false.
            return loanDisbursementMode;
        }
    }
}
