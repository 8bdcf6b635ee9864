/*
 * Creates a substitution request entry with a new identity. It links the request, the guarantor
 * being replaced and the substitute customer, and stores the reference as given. CreatedBy is left
 * unset.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestEntryAgg
{
    public static class LoanGuarantorSubstitutionRequestEntryFactory
    {
        public static LoanGuarantorSubstitutionRequestEntry CreateLoanGuarantorSubstitutionRequestEntry(Guid loanGuarantorSubstitutionRequestId, Guid loanGuarantorId, Guid substituteCustomerId, string reference)
        {
            var loanGuarantorSubstitutionRequestEntry = new LoanGuarantorSubstitutionRequestEntry();

            loanGuarantorSubstitutionRequestEntry.GenerateNewIdentity();

            loanGuarantorSubstitutionRequestEntry.LoanGuarantorSubstitutionRequestId = loanGuarantorSubstitutionRequestId;

            loanGuarantorSubstitutionRequestEntry.LoanGuarantorId = loanGuarantorId;

            loanGuarantorSubstitutionRequestEntry.SubstituteCustomerId = substituteCustomerId;

            loanGuarantorSubstitutionRequestEntry.Reference = reference;

            return loanGuarantorSubstitutionRequestEntry;
        }
    }
}
