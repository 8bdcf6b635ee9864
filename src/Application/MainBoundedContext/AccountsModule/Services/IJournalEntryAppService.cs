/*
 * Declares the journal-entry queries that JournalEntryAppService implements. One is the total
 * value of a customer account's transactions of one transaction code over a date range. The others
 * are paged ledger statements for a chart of account or a customer account, with int filter,
 * status and posting-type options and an optional tally of debits and credits.
 */
using System;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public interface IJournalEntryAppService
    {
        decimal FindValueOfCustomerAccountTransactionsDone(CustomerAccountDTO customerAccountDTO, DateTime startDate, DateTime endDate, int transactionCode, ServiceHeader serviceHeader);

        PageCollectionInfo<GeneralLedgerTransaction> FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(Guid chartOfAccountId, DateTime startDate, DateTime endDate, string text, int generalLedgerTransactionFilter, int generalLedgerTransactionStatus, bool tallyDebitsCredits, ServiceHeader serviceHeader);

        PageCollectionInfo<GeneralLedgerTransaction> FindGeneralLedgerTransactionsByCustomerAccountIdAndDateRange(CustomerAccountDTO customerAccountDTO, DateTime startDate, DateTime endDate, string text, int postingType, bool tallyDebitsCredits, ServiceHeader serviceHeader);
    }
}
