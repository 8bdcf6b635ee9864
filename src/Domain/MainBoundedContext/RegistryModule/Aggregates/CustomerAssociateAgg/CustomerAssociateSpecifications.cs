/*
 * Filters a customer's associates and can narrow them by a case-insensitive search of the remarks.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAssociateAgg
{
    public static class CustomerAssociateSpecifications
    {
        public static Specification<CustomerAssociate> CustomerAssociateWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<CustomerAssociate>(c => c.CustomerId == customerId);
        }

        public static Specification<CustomerAssociate> AssociateWithTextAndCustomerId(Guid customerId, string text)
        {
            // The customer filter is always kept, so the text never widens the search beyond that
            // customer.
            var specification = CustomerAssociateWithCustomerId(customerId);

            // Blank text returns the customer filter alone. Otherwise " Guar " becomes "guar" and
            // matches remarks such as "Guarantor".
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                specification &= new DirectSpecification<CustomerAssociate>(c => c.Remarks.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
