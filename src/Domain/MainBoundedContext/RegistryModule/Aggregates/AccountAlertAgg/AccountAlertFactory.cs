/*
 * Builds an AccountAlert for a customer from the given type, threshold, priority and delivery and
 * masking flags, then assigns it a new identity.
 */
using System;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.AccountAlertAgg
{
    public static class AccountAlertFactory
    {
        /// <summary>
        /// Nothing here prevents two alerts of the same type for one customer;
        /// AccountAlertWithCustomerIdAndType lets callers check for an existing alert first.
        /// </summary>
        public static AccountAlert CreateAccountAlert(Guid customerId, int type, decimal threshold, int priority, bool maskTransactionValue, bool receiveTextAlert, bool receiveEmailAlert, bool maskAccountBalance)
        {
            var accountAlert = new AccountAlert
            {
                CustomerId = customerId,
                Type = type,
                Threshold = threshold,
                Priority = priority,
                MaskTransactionValue = maskTransactionValue,
                ReceiveTextAlert = receiveTextAlert,
                ReceiveEmailAlert = receiveEmailAlert,
                MaskAccountBalance = maskAccountBalance
            };

            accountAlert.GenerateNewIdentity();

            return accountAlert;
        }
    }
}
