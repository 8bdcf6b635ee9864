/*
 * Supplies query filters for loan product exemptions: an exact match on loan product id, and a
 * case-insensitive search over the description.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.LoanProductExemptionAgg
{
    public static class LoanProductExemptionSpecifications
    {
        public static Specification<LoanProductExemption> LoanProductExemptionWithLoanProductId(Guid loanProductId)
        {
            return new DirectSpecification<LoanProductExemption>(c => c.LoanProductId == loanProductId);
        }

        public static Specification<LoanProductExemption> LoanProductExemptionFullText(string text)
        {
            // Null or blank text returns a filter that matches every exemption.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<LoanProductExemption>();

            // Lowercased once before the lambda captures it, so " Fee " becomes "fee" and matches
            // "Processing FEE waiver".
            text = text.Trim().ToLower();

            return new DirectSpecification<LoanProductExemption>(c => c.Description.ToLower().Contains(text));
        }
    }
}
