/*
 * Filters a customer's alerts: all of them, those of one type, or those whose type code or
 * threshold matches search text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.AccountAlertAgg
{
    public static class AccountAlertSpecifications
    {
        public static Specification<AccountAlert> AccountAlertWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<AccountAlert>(c => c.CustomerId == customerId);
        }

        public static Specification<AccountAlert> AccountAlertWithCustomerIdAndType(Guid customerId, int type)
        {
            return new DirectSpecification<AccountAlert>(c => c.CustomerId == customerId && c.Type == type);
        }

        public static Specification<AccountAlert> AccountAlertWithTextAndCustomerId(Guid customerId, string text)
        {
            var specification = AccountAlertWithCustomerId(customerId);

            if (!string.IsNullOrWhiteSpace(text))
            {
                // The text is only trimmed; blank text leaves just the customer filter.
                text = text.Trim();

                // Unlike the other searches, nothing is lower-cased. The text must equal the type
                // number exactly, so "3" matches Type 3 but not 13, while the threshold need only
                // contain it, so "50" matches 150.
                specification &= new DirectSpecification<AccountAlert>(c => c.Type.ToString() == text || c.Threshold.ToString().Contains(text));
            }

            return specification;
        }
    }
}
