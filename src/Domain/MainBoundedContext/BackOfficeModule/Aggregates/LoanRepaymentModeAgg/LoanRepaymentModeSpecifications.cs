/*
 * Gives repayment mode filters: an unrestricted one, and a description search that falls back to
 * it when the text is blank.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRepaymentModeAgg
{
    public static class LoanRepaymentModeSpecifications
    {
        public static Specification<LoanRepaymentMode> DefaultSpec()
        {
            return new TrueSpecification<LoanRepaymentMode>();
        }

        public static Specification<LoanRepaymentMode> LoanRepaymentModeFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // Matches any mode whose description contains the text as a substring.
            return new DirectSpecification<LoanRepaymentMode>(c => c.Description.Contains(text));
        }
    }
}
