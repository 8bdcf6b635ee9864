/*
 * Filters referees by customer. The text variant starts from RefereeWithCustomerId and, when the
 * text is not blank, narrows it with a case-insensitive substring match on Remarks.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.RefereeAgg
{
    public static class RefereeSpecifications
    {
        public static Specification<Referee> RefereeWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<Referee>(c => c.CustomerId == customerId);
        }

        public static Specification<Referee> RefereeWithTextAndCustomerId(Guid customerId, string text)
        {
            var specification = RefereeWithCustomerId(customerId);

            // Blank text leaves the customer filter as the whole result, so every referee of that
            // customer matches.
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                specification &= new DirectSpecification<Referee>(c => c.Remarks.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
