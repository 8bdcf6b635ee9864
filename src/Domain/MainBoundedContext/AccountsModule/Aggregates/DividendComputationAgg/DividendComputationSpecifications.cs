using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.DividendComputationAgg
{
    public static class DividendComputationSpecifications
    {
        public static Specification<DividendComputation> DividendComputationWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<DividendComputation>(d => d.CustomerId == customerId);
        }

        /// <summary>
        /// Computations whose member's names, numbers or references hold the text (an empty text matches all). The
        /// filter argument is accepted for the callers' sake: the match is a plain containment match.
        /// </summary>
        public static Specification<DividendComputation> FullText(string text, int dividendComputationFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<DividendComputation>();

            text = text.Trim().ToLower();

            int number;
            if (!int.TryParse(text, out number))
                number = -1;

            return new DirectSpecification<DividendComputation>(d => d.Customer.Individual.FirstName.ToLower().Contains(text) || d.Customer.Individual.LastName.ToLower().Contains(text)
                || d.Customer.NonIndividual.Description.ToLower().Contains(text) || d.Customer.Reference1.ToLower().Contains(text) || d.Customer.Reference2.ToLower().Contains(text)
                || d.Customer.Reference3.ToLower().Contains(text) || d.Customer.SerialNumber == number);
        }
    }
}
