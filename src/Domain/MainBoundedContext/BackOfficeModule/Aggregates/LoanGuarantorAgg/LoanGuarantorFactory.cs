/*
 * Creates a LoanGuarantor with a new identity and copies every figure and link straight from the
 * arguments, without checking them against each other.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAgg
{
    public static class LoanGuarantorFactory
    {
        /// <summary>
        /// Only ApprovalStatus comes from the caller. Status, SerialNumber and CreatedBy are not
        /// set here, so Status starts at zero.
        /// </summary>
        public static LoanGuarantor CreateLoanGuarantor(Guid customerId, Guid? loaneeCustomerId, Guid loanProductId, Guid? loanCaseId, decimal totalShares, decimal committedShares, decimal amountGuaranteed, decimal amountPledged, double appraisalFactor, byte approvalStatus)
        {
            var loanGuarantor = new LoanGuarantor();

            loanGuarantor.GenerateNewIdentity();

            loanGuarantor.CustomerId = customerId;

            loanGuarantor.LoaneeCustomerId = loaneeCustomerId;

            loanGuarantor.LoanProductId = loanProductId;

            loanGuarantor.LoanCaseId = loanCaseId;

            loanGuarantor.TotalShares = totalShares;

            loanGuarantor.CommittedShares = committedShares;

            loanGuarantor.AmountGuaranteed = amountGuaranteed;

            loanGuarantor.AmountPledged = amountPledged;

            loanGuarantor.AppraisalFactor = appraisalFactor;

            loanGuarantor.ApprovalStatus = approvalStatus;

            return loanGuarantor;
        }
    }
}
