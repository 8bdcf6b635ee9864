/*
 * Builds a new account-history row in one call. It creates the entity, gives it a fresh identity,
 * then copies each argument into the property of the same name and returns it. No argument is
 * checked, so zero, negative or null values are stored exactly as passed.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryAccountHistoryAgg
{
    public static class CreditInformationQueryEntryAccountHistoryFactory
    {
        public static CreditInformationQueryEntryAccountHistory CreateCreditInformationQueryEntryAccountHistory(Guid creditInformationQueryEntryId, byte accountStatus, int daysInArrears, decimal lastPaymentAmount, DateTime? lastPaymentDate, DateTime? month, decimal overdueBalance)
        {
            var creditInformationQueryEntryAccountHistory = new CreditInformationQueryEntryAccountHistory();

            // The identity is set before any field so the row has its own key on return; without
            // this call it keeps whatever identity the Entity base starts with.
            creditInformationQueryEntryAccountHistory.GenerateNewIdentity();

            // This key is the value the specification in this folder filters on to load all rows
            // of one entry.
            creditInformationQueryEntryAccountHistory.CreditInformationQueryEntryId = creditInformationQueryEntryId;

            creditInformationQueryEntryAccountHistory.AccountStatus = accountStatus;

            creditInformationQueryEntryAccountHistory.DaysInArrears = daysInArrears;

            creditInformationQueryEntryAccountHistory.LastPaymentAmount = lastPaymentAmount;

            creditInformationQueryEntryAccountHistory.LastPaymentDate = lastPaymentDate;

            creditInformationQueryEntryAccountHistory.Month = month;

            creditInformationQueryEntryAccountHistory.OverdueBalance = overdueBalance;

            return creditInformationQueryEntryAccountHistory;
        }
    }
}
