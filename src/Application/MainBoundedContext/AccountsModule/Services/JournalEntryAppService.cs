using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Data.MainBoundedContext.UnitOfWork;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class JournalEntryAppService : IJournalEntryAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<JournalEntry> _journalEntryRepository;

        public JournalEntryAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<JournalEntry> journalEntryRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (journalEntryRepository == null)
                throw new ArgumentNullException("journalEntryRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _journalEntryRepository = journalEntryRepository;
        }

        #region IJournalEntryAppService Members

        /// <summary>
        /// The total value of the account's entries on its product's G/L account, from startDate to
        /// endDate (whole days), of journals with the given transaction code.
        /// </summary>
        public decimal FindValueOfCustomerAccountTransactionsDone(CustomerAccountDTO customerAccountDTO, DateTime startDate, DateTime endDate, int transactionCode, ServiceHeader serviceHeader)
        {
            if (customerAccountDTO == null)
                return 0m;

            var sql = string.Format("SELECT COALESCE(SUM(ABS(e.amount)), 0) FROM {0}{1} e JOIN {0}{2} j ON j.id = e.journalid WHERE e.customeraccountid = @CustomerAccountId AND e.chartofaccountid = @ChartOfAccountId AND j.transactioncode = @TransactionCode AND e.createddate >= @StartDate AND e.createddate < @EndDate",
                DefaultSettings.Instance.TablePrefix, _journalEntryRepository.Pluralize().ToLowerInvariant(), Pluralizer.Pluralize("Journal").ToLowerInvariant());

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _journalEntryRepository.DatabaseSqlQuery<decimal>(sql, serviceHeader, new { CustomerAccountId = customerAccountDTO.Id, ChartOfAccountId = customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, TransactionCode = transactionCode, StartDate = startDate.Date, EndDate = endDate.Date.AddDays(1) }).Single();
            }
        }

        /// <summary>
        /// The G/L account's statement from startDate to endDate (whole days, by journal date); see FindGeneralLedgerTransactions.
        /// Filtered WithinDurationPeriodFrom with status ForBankReconciliation, it lists only the entries that no bank
        /// reconciliation entry has reconciled yet; DisplayAll lists them all.
        /// </summary>
        public PageCollectionInfo<GeneralLedgerTransaction> FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(Guid chartOfAccountId, DateTime startDate, DateTime endDate, string text, int generalLedgerTransactionFilter, int generalLedgerTransactionStatus, bool tallyDebitsCredits, ServiceHeader serviceHeader)
        {
            var unreconciledOnly = generalLedgerTransactionFilter == (int)GeneralLedgerTransactionFilter.WithinDurationPeriodFrom && generalLedgerTransactionStatus == (int)GeneralLedgerTransactionStatus.ForBankReconciliation;

            return FindGeneralLedgerTransactions(new DirectSpecification<JournalEntry>(e => e.ChartOfAccountId == chartOfAccountId), startDate, endDate, text, false, unreconciledOnly, tallyDebitsCredits, serviceHeader);
        }

        /// <summary>
        /// The customer account's statement from startDate to endDate (whole days, by journal date), only its credits when
        /// postingType is PostingType.Credit; see FindGeneralLedgerTransactions.
        /// </summary>
        public PageCollectionInfo<GeneralLedgerTransaction> FindGeneralLedgerTransactionsByCustomerAccountIdAndDateRange(CustomerAccountDTO customerAccountDTO, DateTime startDate, DateTime endDate, string text, int postingType, bool tallyDebitsCredits, ServiceHeader serviceHeader)
        {
            if (customerAccountDTO == null)
                return null;

            var customerAccountId = customerAccountDTO.Id;

            return FindGeneralLedgerTransactions(new DirectSpecification<JournalEntry>(e => e.CustomerAccountId == customerAccountId), startDate, endDate, text, postingType == (int)PostingType.Credit, false, tallyDebitsCredits, serviceHeader);
        }

        #endregion

        /// <summary>
        /// The account's entries of the period whose journal descriptions or reference hold the text, oldest first, each with
        /// the balance after it; the page carries the balance brought forward (all entries before the period), the balance
        /// carried forward, and, when tallied, the total credits and debits (as positive values) of the entries found.
        /// When unreconciledOnly, entries that a bank reconciliation entry has reconciled are left out of the list, not of the balances.
        /// </summary>
        private PageCollectionInfo<GeneralLedgerTransaction> FindGeneralLedgerTransactions(Specification<JournalEntry> accountSpecification, DateTime startDate, DateTime endDate, string text, bool creditsOnly, bool unreconciledOnly, bool tallyDebitsCredits, ServiceHeader serviceHeader)
        {
            var from = startDate.Date;
            var to = endDate.Date.AddDays(1);

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var reconciled = new HashSet<Guid>(unreconciledOnly ? _journalEntryRepository.DatabaseSqlQuery<Guid>(string.Format("SELECT journalentryid FROM {0}{1} WHERE status = @Status",
                    DefaultSettings.Instance.TablePrefix, Pluralizer.Pluralize("BankReconciliationEntry").ToLowerInvariant()), serviceHeader, new { Status = (int)BankReconciliationEntryStatus.Reconciled }) : new Guid[0]);

                var entries = _journalEntryRepository.AllMatching(accountSpecification & new DirectSpecification<JournalEntry>(e => e.Journal.CreatedDate < to), serviceHeader)
                    .OrderBy(e => e.Journal.CreatedDate).ThenBy(e => e.SequentialId).ToList();

                var balance = entries.Where(e => e.Journal.CreatedDate < from).Sum(e => e.Amount);

                var page = new PageCollectionInfo<GeneralLedgerTransaction> { PageCollection = new List<GeneralLedgerTransaction>(), BalanceBroughtFoward = balance };

                foreach (var entry in entries.Where(e => e.Journal.CreatedDate >= from))
                {
                    balance += entry.Amount;

                    if ((creditsOnly && entry.Amount <= 0m) || reconciled.Contains(entry.Id) || !(string.IsNullOrWhiteSpace(text) || (entry.Journal.PrimaryDescription + " " + entry.Journal.SecondaryDescription + " " + entry.Journal.Reference).IndexOf(text.Trim(), StringComparison.OrdinalIgnoreCase) >= 0))
                        continue;

                    var transaction = entry.ProjectedAs<GeneralLedgerTransaction>();
                    transaction.RunningBalance = balance;
                    page.PageCollection.Add(transaction);

                    if (tallyDebitsCredits && entry.Amount > 0m)
                        page.TotalCredits += entry.Amount;
                    else if (tallyDebitsCredits)
                        page.TotalDebits -= entry.Amount;
                }

                page.ItemsCount = page.PageCollection.Count;
                page.BalanceCarriedForward = balance;

                return page;
            }
        }
    }
}
