using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg
{
    public static class CustomerAccountBalanceSpoolEntryFactory
    {
        /// <summary>
        /// Entries are written by bulk copy, bypassing the repository, so the factory stamps the creation time.
        /// </summary>
        public static CustomerAccountBalanceSpoolEntry CreateCustomerAccountBalanceSpoolEntry(Guid customerAccountBalanceSpoolId, Guid customerAccountId)
        {
            var customerAccountBalanceSpoolEntry = new CustomerAccountBalanceSpoolEntry
            {
                CustomerAccountBalanceSpoolId = customerAccountBalanceSpoolId,
                CustomerAccountId = customerAccountId,
                CreatedDate = DateTime.Now
            };

            customerAccountBalanceSpoolEntry.GenerateNewIdentity();

            return customerAccountBalanceSpoolEntry;
        }
    }
}
