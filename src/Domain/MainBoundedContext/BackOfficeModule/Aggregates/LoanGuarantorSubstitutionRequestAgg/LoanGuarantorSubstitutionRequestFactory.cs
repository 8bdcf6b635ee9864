/*
 * Creates a substitution request with a new identity for the given branch, customer and remarks.
 * Status keeps its default and CreatedBy is not set, although the request search filters on both.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestAgg
{
    public static class LoanGuarantorSubstitutionRequestFactory
    {
        public static LoanGuarantorSubstitutionRequest CreateLoanGuarantorSubstitutionRequest(Guid branchId, Guid customerId, string remarks)
        {
            var loanGuarantorSubstitutionRequest = new LoanGuarantorSubstitutionRequest();

            loanGuarantorSubstitutionRequest.GenerateNewIdentity();

            loanGuarantorSubstitutionRequest.BranchId = branchId;

            loanGuarantorSubstitutionRequest.CustomerId = customerId;

            loanGuarantorSubstitutionRequest.Remarks = remarks;

            return loanGuarantorSubstitutionRequest;
        }
    }
}
