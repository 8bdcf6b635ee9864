/*
 * Builds a customer bank account from the customer id, bank branch id, account number and remarks,
 * then calls GenerateNewIdentity before returning the new object. The account number is stored as
 * given.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerBankAccountAgg
{
    public static class CustomerBankAccountFactory
    {
        public static CustomerBankAccount CreateCustomerBankAccount(Guid customerId, Guid bankBranchId, string accountNumber, string remarks)
        {
            var customerBankAccount = new CustomerBankAccount
            {
                CustomerId = customerId,
                BankBranchId = bankBranchId,
                AccountNumber = accountNumber,
                Remarks = remarks
            };

            customerBankAccount.GenerateNewIdentity();

            return customerBankAccount;
        }
    }
}
