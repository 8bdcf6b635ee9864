/*
 * Builds disbursement mode filters: match-all, default modes, unlocked modes of a savings product,
 * and a description text search.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementModeAgg
{
    public static class LoanDisbursementModeSpecifications
    {
        public static Specification<LoanDisbursementMode> DefaultSpec()
        {
            return new TrueSpecification<LoanDisbursementMode>();
        }

        public static Specification<LoanDisbursementMode> DefaultLoanDisbursementMode()
        {
            // Can match more than one mode if several carry the flag.
            return new DirectSpecification<LoanDisbursementMode>(c => c.IsDefault);
        }

        public static Specification<LoanDisbursementMode> LoanDisbursementModeWithSavingsProductId(Guid savingsProductId)
        {
            // Locked modes are excluded, and a mode with a null SavingsProductId never matches.
            return new DirectSpecification<LoanDisbursementMode>(c => c.SavingsProductId == savingsProductId && !c.IsLocked);
        }

        public static Specification<LoanDisbursementMode> LoanDisbursementModeFullText(string text)
        {
            // Blank or whitespace text returns the match-all spec instead of a text filter.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            return new DirectSpecification<LoanDisbursementMode>(c => c.Description.Contains(text));
        }
    }
}
