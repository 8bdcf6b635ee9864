/*
 * Creates a history snapshot of an overdraft protection's limit and remarks. It stamps CreatedBy
 * with the application user name from the ServiceHeader, then generates its identity.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountOverdraftProtectionAgg
{
    public static class CustomerAccountOverdraftProtectionHistoryFactory
    {
        public static CustomerAccountOverdraftProtectionHistory CreateCustomerAccountOverdraftProtectionHistory(Guid customerAccountOverdraftProtectionId, decimal overdraftLimit, string remarks, ServiceHeader serviceHeader)
        {
            // The header is read for ApplicationUserName, so the caller must supply one.
            // RecordStatus is left at its default of zero.
            var customerAccountOverdraftProtectionHistory = new CustomerAccountOverdraftProtectionHistory
            {
                CustomerAccountOverdraftProtectionId = customerAccountOverdraftProtectionId,
                OverdraftLimit = overdraftLimit,
                Remarks = remarks,
                CreatedBy = serviceHeader.ApplicationUserName
            };

            customerAccountOverdraftProtectionHistory.GenerateNewIdentity();

            return customerAccountOverdraftProtectionHistory;
        }
    }
}
