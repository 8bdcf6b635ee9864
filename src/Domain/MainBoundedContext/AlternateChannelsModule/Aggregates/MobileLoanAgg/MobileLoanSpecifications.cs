/*
 * Predicates over MobileLoan: match-all, by loan product, by code, and a case-insensitive search
 * across the loan's and its product's descriptions, where blank text means match-all.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AlternateChannelsModule.Aggregates.MobileLoanAgg
{
    public static class MobileLoanSpecifications
    {
        public static Specification<MobileLoan> DefaultSpec()
        {
            return new TrueSpecification<MobileLoan>();
        }

        public static Specification<MobileLoan> MobileLoanWithLoanProductId(Guid loanProductId)
        {
            return new DirectSpecification<MobileLoan>(l => l.LoanProductId == loanProductId);
        }

        public static Specification<MobileLoan> MobileLoanWithCode(int code)
        {
            // The short Code is widened to int for the comparison, so an argument above 32767
            // matches no loan.
            return new DirectSpecification<MobileLoan>(l => l.Code == code);
        }

        public static Specification<MobileLoan> MobileLoanFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<MobileLoan>(l => l.Description.ToLower().Contains(text) || l.LoanProduct.Description.ToLower().Contains(text));
        }
    }
}
