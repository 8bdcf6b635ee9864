/*
 * Filters a customer's bank accounts and can narrow them by text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerBankAccountAgg
{
    public static class CustomerBankAccountSpecifications
    {
        public static Specification<CustomerBankAccount> CustomerBankAccountWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<CustomerBankAccount>(c => c.CustomerId == customerId);
        }

        public static Specification<CustomerBankAccount> BankAccountWithTextAndCustomerId(Guid customerId, string text)
        {
            var specification = CustomerBankAccountWithCustomerId(customerId);

            // Blank text keeps the customer filter alone. Otherwise the trimmed, lowered text must
            // appear in the lowered account number or remarks, so " 0045 " matches account
            // "1200450".
            if (!string.IsNullOrWhiteSpace(text))
            {
                text = text.Trim().ToLower();

                specification &= new DirectSpecification<CustomerBankAccount>(c => c.AccountNumber.ToLower().Contains(text) || c.Remarks.ToLower().Contains(text));
            }

            return specification;
        }
    }
}
