using System;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg
{
    public static class CustomerAccountBalanceSpoolEntrySpecifications
    {
        public static Specification<CustomerAccountBalanceSpoolEntry> CustomerAccountBalanceSpoolEntryWithCustomerAccountBalanceSpoolId(Guid customerAccountBalanceSpoolId)
        {
            return new DirectSpecification<CustomerAccountBalanceSpoolEntry>(e => e.CustomerAccountBalanceSpoolId == customerAccountBalanceSpoolId);
        }

        /// <summary>
        /// Entries of the spool in the status whose account holder's names, references or serial number hold the text (an
        /// empty text matches all). The customer filter argument is accepted for the callers' sake.
        /// </summary>
        public static Specification<CustomerAccountBalanceSpoolEntry> CustomerAccountBalanceSpoolEntryWithCustomerAccountBalanceSpoolId(Guid customerAccountBalanceSpoolId, int status, string text, int customerFilter)
        {
            Specification<CustomerAccountBalanceSpoolEntry> specification = new DirectSpecification<CustomerAccountBalanceSpoolEntry>(e => e.CustomerAccountBalanceSpoolId == customerAccountBalanceSpoolId && e.Status == status);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            int number;
            if (!int.TryParse(text, out number))
                number = -1;

            return specification & new DirectSpecification<CustomerAccountBalanceSpoolEntry>(e => e.CustomerAccount.Customer.Individual.FirstName.ToLower().Contains(text) || e.CustomerAccount.Customer.Individual.LastName.ToLower().Contains(text)
                || e.CustomerAccount.Customer.NonIndividual.Description.ToLower().Contains(text) || e.CustomerAccount.Customer.Reference1.ToLower().Contains(text)
                || e.CustomerAccount.Customer.Reference2.ToLower().Contains(text) || e.CustomerAccount.Customer.Reference3.ToLower().Contains(text) || e.CustomerAccount.Customer.SerialNumber == number);
        }

        /// <summary>
        /// Entries still waiting for their balances (Pending), created in the last daysCap days.
        /// </summary>
        public static Specification<CustomerAccountBalanceSpoolEntry> QueableCustomerAccountBalanceSpoolEntries(int daysCap)
        {
            var cutOffDate = DateTime.Now.AddDays(-daysCap);

            return new DirectSpecification<CustomerAccountBalanceSpoolEntry>(e => e.Status == (byte)CustomerAccountBalanceSpoolEntryStatus.Pending && e.CreatedDate >= cutOffDate);
        }
    }
}
