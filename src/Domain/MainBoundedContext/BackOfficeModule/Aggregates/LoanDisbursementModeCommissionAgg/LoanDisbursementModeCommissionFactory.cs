/*
 * Creates a mode-to-commission link with a new identity and the two ids; the navigation properties
 * are left unset.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeCommissionAgg
{
    public static class LoanDisbursementModeCommissionFactory
    {
        public static LoanDisbursementModeCommission CreateLoanDisbursementModeCommission(Guid loanDisbursementModeId, Guid commissionId)
        {
            var loanDisbursementModeCommission = new LoanDisbursementModeCommission();

            // GenerateNewIdentity runs before the ids are assigned, as in the other factories.
            loanDisbursementModeCommission.GenerateNewIdentity();

            loanDisbursementModeCommission.LoanDisbursementModeId = loanDisbursementModeId;

            loanDisbursementModeCommission.CommissionId = commissionId;

            return loanDisbursementModeCommission;
        }
    }
}
