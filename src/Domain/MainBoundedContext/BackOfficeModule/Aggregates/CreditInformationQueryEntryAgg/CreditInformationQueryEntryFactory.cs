/*
 * Builds a new query entry in one call. It gives the entry a fresh identity, copies each of the
 * eighteen arguments into its same-named property, and returns it. Values are stored without
 * checks, so callers mapping a third-party result must pass zero for missing numbers and null for
 * missing dates themselves.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.CreditInformationQueryEntryAgg
{
    public static class CreditInformationQueryEntryFactory
    {
        /// <summary>
        /// Several neighbouring parameters share a type (decimal, DateTime?, string), so swapped
        /// arguments still compile; check calls against this order.
        /// </summary>
        public static CreditInformationQueryEntry CreateCreditInformationQueryEntry(Guid creditInformationQueryId, string accountNumber, string accountStatusName, string currencyCode, decimal currentBalance, DateTime? dateOpened, int daysInArrears, string delinquencyCode, bool isYourAccount, decimal lastPaymentAmount, DateTime? lastPaymentDate, DateTime? loadedAt, decimal originalAmount, decimal overdueBalance, DateTime? overdueDate, string productTypeId, int highestDaysInArrears, string productTypeName)
        {
            var creditInformationQueryEntry = new CreditInformationQueryEntry();

            // Account-history rows store this new identity as their CreditInformationQueryEntryId,
            // so it exists before any of them can be created.
            creditInformationQueryEntry.GenerateNewIdentity();

            // The parent query key is what CreditInformationQueryEntrySpecifications filters on.
            creditInformationQueryEntry.CreditInformationQueryId = creditInformationQueryId;

            creditInformationQueryEntry.AccountNumber = accountNumber;

            creditInformationQueryEntry.AccountStatusName = accountStatusName;

            creditInformationQueryEntry.CurrencyCode = currencyCode;

            creditInformationQueryEntry.CurrentBalance = currentBalance;

            creditInformationQueryEntry.DateOpened = dateOpened;

            creditInformationQueryEntry.DaysInArrears = daysInArrears;

            creditInformationQueryEntry.DelinquencyCode = delinquencyCode;

            creditInformationQueryEntry.IsYourAccount = isYourAccount;

            creditInformationQueryEntry.LastPaymentAmount = lastPaymentAmount;

            creditInformationQueryEntry.LastPaymentDate = lastPaymentDate;

            creditInformationQueryEntry.LoadedAt = loadedAt;

            creditInformationQueryEntry.OriginalAmount = originalAmount;

            creditInformationQueryEntry.OverdueBalance = overdueBalance;

            creditInformationQueryEntry.OverdueDate = overdueDate;

            creditInformationQueryEntry.ProductTypeId = productTypeId;

            // HighestDaysInArrears comes from its own argument and is not derived from
            // daysInArrears.
            creditInformationQueryEntry.HighestDaysInArrears = highestDaysInArrears;

            creditInformationQueryEntry.ProductTypeName = productTypeName;

            return creditInformationQueryEntry;
        }
    }
}
