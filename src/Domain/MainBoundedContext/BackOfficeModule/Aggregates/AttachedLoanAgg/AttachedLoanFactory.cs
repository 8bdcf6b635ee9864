/*
 * Creates an AttachedLoan, gives it a new identity first, and then copies every argument onto it
 * unchanged. A null partial principal offset stays null.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.AttachedLoanAgg
{
    public static class AttachedLoanFactory
    {
        public static AttachedLoan CreateAttachedLoan(Guid loanCaseId, Guid customerAccountId, decimal principalBalance, decimal interestBalance, decimal penaltyBalance, decimal carryForwardsBalance, decimal clearanceCharges, decimal? partialPrincipalOffset)
        {
            var attachedLoan = new AttachedLoan();

            attachedLoan.GenerateNewIdentity();

            attachedLoan.LoanCaseId = loanCaseId;

            attachedLoan.CustomerAccountId = customerAccountId;

            // No sign or range check is made on any amount, so negative values are stored as
            // given.
            attachedLoan.PrincipalBalance = principalBalance;

            attachedLoan.InterestBalance = interestBalance;

            attachedLoan.PenaltyBalance = penaltyBalance;

            attachedLoan.CarryForwardsBalance = carryForwardsBalance;

            attachedLoan.ClearanceCharges = clearanceCharges;

            attachedLoan.PartialPrincipalOffset = partialPrincipalOffset;

            return attachedLoan;
        }
    }
}
