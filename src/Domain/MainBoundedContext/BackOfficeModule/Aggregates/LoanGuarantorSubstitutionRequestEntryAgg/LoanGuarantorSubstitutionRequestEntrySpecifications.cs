/*
 * Selects the entries of one or more substitution requests in a single filter by matching each
 * entry's request id against the given list.
 */
using System;
using System.Linq;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorSubstitutionRequestEntryAgg
{
    public static class LoanGuarantorSubstitutionRequestEntrySpecifications
    {
        /// <summary>
        /// Called with no ids, the params array is empty and nothing matches.
        /// </summary>
        public static Specification<LoanGuarantorSubstitutionRequestEntry> LoanGuarantorSubstitutionRequestEntryWithLoanGuarantorSubstitutionRequestId(params Guid[] loanGuarantorSubstitutionRequestIds)
        {
            return new DirectSpecification<LoanGuarantorSubstitutionRequestEntry>(c => loanGuarantorSubstitutionRequestIds.Contains(c.LoanGuarantorSubstitutionRequestId));
        }
    }
}
