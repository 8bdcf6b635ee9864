/*
 * Creates a loan case with a new identity, its branch, customer and product ids, remarks and
 * reference, using one amount for both applied and approved.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg
{
    public static class LoanCaseFactory
    {
        public static LoanCase CreateLoanCase(Guid branchId, Guid customerId, Guid loanProductId, decimal amount, string remarks, string reference)
        {
            var loanCase = new LoanCase();

            loanCase.GenerateNewIdentity();

            loanCase.BranchId = branchId;

            loanCase.CustomerId = customerId;

            loanCase.LoanProductId = loanProductId;

            loanCase.AmountApplied = amount;

            // With an amount of 5000, both AmountApplied and ApprovedAmount start at 5000.
            loanCase.ApprovedAmount = amount;

            loanCase.Remarks = remarks;

            loanCase.Reference = reference;

            return loanCase;
        }
    }
}
