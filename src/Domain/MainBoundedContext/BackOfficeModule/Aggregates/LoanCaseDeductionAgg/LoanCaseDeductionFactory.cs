/*
 * Creates a loan case deduction with a new identity and every field set from the arguments,
 * including a customer account id that may be null.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseDeductionAgg
{
    public static class LoanCaseDeductionFactory
    {
        /// <summary>
        /// Values are stored as passed, with no range checks.
        /// </summary>
        public static LoanCaseDeduction CreateLoanCaseDeduction(Guid loanCaseId, Guid? customerAccountId, int category, string description, decimal amount)
        {
            var loanCaseDeduction = new LoanCaseDeduction();

            loanCaseDeduction.GenerateNewIdentity();

            loanCaseDeduction.LoanCaseId = loanCaseId;

            loanCaseDeduction.CustomerAccountId = customerAccountId;

            loanCaseDeduction.Category = category;

            loanCaseDeduction.Description = description;

            loanCaseDeduction.Amount = amount;

            return loanCaseDeduction;
        }
    }
}
