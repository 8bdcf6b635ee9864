using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountOverdraftProtectionAgg
{
    public static class CustomerAccountOverdraftProtectionSpecifications
    {
        public static Specification<CustomerAccountOverdraftProtection> CustomerAccountOverdraftProtectionWithCustomerAccountId(Guid customerAccountId)
        {
            return new DirectSpecification<CustomerAccountOverdraftProtection>(p => p.CustomerAccountId == customerAccountId);
        }

        /// <summary>
        /// Protections whose remarks or account holder's names, references or serial number hold the text (an empty text
        /// matches all). The customer filter argument is accepted for the callers' sake: the match is a plain containment match.
        /// </summary>
        public static Specification<CustomerAccountOverdraftProtection> CustomerAccountOverdraftProtectionFullText(string text, int customerFilter)
        {
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<CustomerAccountOverdraftProtection>();

            text = text.Trim().ToLower();

            int number;
            if (!int.TryParse(text, out number))
                number = -1;

            return new DirectSpecification<CustomerAccountOverdraftProtection>(p => p.Remarks.ToLower().Contains(text)
                || p.CustomerAccount.Customer.Individual.FirstName.ToLower().Contains(text) || p.CustomerAccount.Customer.Individual.LastName.ToLower().Contains(text)
                || p.CustomerAccount.Customer.NonIndividual.Description.ToLower().Contains(text) || p.CustomerAccount.Customer.Reference1.ToLower().Contains(text)
                || p.CustomerAccount.Customer.Reference2.ToLower().Contains(text) || p.CustomerAccount.Customer.Reference3.ToLower().Contains(text) || p.CustomerAccount.Customer.SerialNumber == number);
        }
    }
}
