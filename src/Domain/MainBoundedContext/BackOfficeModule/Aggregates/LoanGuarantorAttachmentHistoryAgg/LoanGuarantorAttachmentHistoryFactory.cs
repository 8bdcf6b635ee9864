/*
 * Creates a LoanGuarantorAttachmentHistory with a new identity, the source account id and the two
 * balances exactly as passed. CreatedBy is not set here, although the history search matches on
 * it.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryAgg
{
    public static class LoanGuarantorAttachmentHistoryFactory
    {
        public static LoanGuarantorAttachmentHistory CreateLoanGuarantorAttachmentHistory(Guid sourceCustomerAccountId, decimal principalBalance, decimal interestBalance)
        {
            var loanGuarantorAttachmentHistory = new LoanGuarantorAttachmentHistory();

            loanGuarantorAttachmentHistory.GenerateNewIdentity();

            loanGuarantorAttachmentHistory.SourceCustomerAccountId = sourceCustomerAccountId;

            loanGuarantorAttachmentHistory.PrincipalBalance = principalBalance;

            loanGuarantorAttachmentHistory.InterestBalance = interestBalance;

            return loanGuarantorAttachmentHistory;
        }
    }
}
