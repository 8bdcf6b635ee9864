/*
 * Creates overdraft protection for an account with a limit and remarks, and then generates its
 * identity.
 */
using System;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountOverdraftProtectionAgg
{
    public static class CustomerAccountOverdraftProtectionFactory
    {
        public static CustomerAccountOverdraftProtection CreateCustomerAccountOverdraftProtection(Guid customerAccountId, decimal overdraftLimit, string remarks)
        {
            // RecordStatus is not set, so it starts at zero, and the limit is stored without any
            // check on its sign or size.
            var customerAccountOverdraftProtection = new CustomerAccountOverdraftProtection
            {
                CustomerAccountId = customerAccountId,
                OverdraftLimit = overdraftLimit,
                Remarks = remarks
            };

            customerAccountOverdraftProtection.GenerateNewIdentity();

            return customerAccountOverdraftProtection;
        }
    }
}
