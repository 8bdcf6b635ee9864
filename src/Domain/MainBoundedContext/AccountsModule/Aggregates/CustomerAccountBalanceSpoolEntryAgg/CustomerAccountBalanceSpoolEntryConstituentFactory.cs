/*
 * Creates a constituent for a spool entry from a month, a day and an optional balance, and then
 * generates its identity.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg
{
    public static class CustomerAccountBalanceSpoolEntryConstituentFactory
    {
        /// <summary>
        /// Month and day are not checked against each other, so a pair such as month 2 and day 30
        /// is stored exactly as given.
        /// </summary>
        public static CustomerAccountBalanceSpoolEntryConstituent CreateCustomerAccountBalanceSpoolEntryConstituent(Guid customerAccountBalanceSpoolEntryId, int month, int day, decimal? balance)
        {
            var customerAccountBalanceSpoolEntryConstituent = new CustomerAccountBalanceSpoolEntryConstituent
            {
                CustomerAccountBalanceSpoolEntryId = customerAccountBalanceSpoolEntryId,
                Month = month,
                Day = day,
                Balance = balance
            };

            customerAccountBalanceSpoolEntryConstituent.GenerateNewIdentity();

            return customerAccountBalanceSpoolEntryConstituent;
        }
    }
}
