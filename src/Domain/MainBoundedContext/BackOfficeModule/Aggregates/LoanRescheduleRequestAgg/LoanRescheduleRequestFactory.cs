/*
 * Creates a reschedule request with a new identity from the branch, posting period, customer
 * account, period count, payment per period and reference. Status and both review stages keep
 * their defaults. The period count and payment are stored without range checks.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRescheduleRequestAgg
{
    public static class LoanRescheduleRequestFactory
    {
        public static LoanRescheduleRequest CreateLoanRescheduleRequest(Guid branchId, Guid postingPeriodId, Guid customerAccountId, int numberOfPeriods, decimal paymentPerPeriod, string reference)
        {
            var loanRescheduleRequest = new LoanRescheduleRequest();

            loanRescheduleRequest.GenerateNewIdentity();

            loanRescheduleRequest.BranchId = branchId;

            loanRescheduleRequest.PostingPeriodId = postingPeriodId;

            loanRescheduleRequest.CustomerAccountId = customerAccountId;

            loanRescheduleRequest.NumberOfPeriods = numberOfPeriods;

            loanRescheduleRequest.PaymentPerPeriod = paymentPerPeriod;

            loanRescheduleRequest.Reference = reference;

            return loanRescheduleRequest;
        }
    }
}
