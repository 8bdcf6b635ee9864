/*
 * Filters next-of-kin records by customer, optionally narrowed by a case-insensitive text search
 * over names, identity card number and remarks.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.NextOfKinAgg
{
    public static class NextOfKinSpecifications
    {
        public static Specification<NextOfKin> NextOfKinWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<NextOfKin>(c => c.CustomerId == customerId);
        }

        public static Specification<NextOfKin> NextOfKinWithTextAndCustomerId(Guid customerId, string text)
        {
            // The customer filter is always the base, so a text search never returns another
            // customer's records.
            var specification = NextOfKinWithCustomerId(customerId);

            // With null or blank text the customer filter is returned unchanged.
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                specification &= new DirectSpecification<NextOfKin>(c => c.FirstName.ToLower().Contains(text)
                    || c.LastName.ToLower().Contains(text)
                    || c.IdentityCardNumber.ToLower().Contains(text)
                    || c.Remarks.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
