/*
 * Creates a repayment mode with a new identity and the given credit type, description and standing
 * order trigger. The new mode is never locked on creation, since IsLocked changes only through
 * Lock.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeAgg
{
    public static class LoanRepaymentModeFactory
    {
        public static LoanRepaymentMode CreateLoanRepaymentMode(Guid creditTypeId, string description, int standingOrderTrigger)
        {
            var loanRepaymentMode = new LoanRepaymentMode();

            loanRepaymentMode.GenerateNewIdentity();

            loanRepaymentMode.CreditTypeId = creditTypeId;

            loanRepaymentMode.Description = description;

            loanRepaymentMode.StandingOrderTrigger = standingOrderTrigger;

            return loanRepaymentMode;
        }
    }
}
