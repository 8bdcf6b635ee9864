/*
 * Builds the entries of a journal in memory, saves journals through repositories, and looks up
 * system general ledger account mappings behind a cache. Each PerformDoubleEntry overload maps its
 * arguments onto AddEntries, which appends a positive entry for the credit account and an equal
 * negative one for the debit account. PerformSingleEntry appends a single entry with the amount as
 * given. None of these methods saves anything: entries reach the database only when the journal is
 * later passed to a BulkSave. The injected repositories and scope factory are also used by the
 * alert and fiscal count BulkSave overloads.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountCarryForwardAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.SystemGeneralLedgerAccountMappingAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FiscalCountAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.EmailAlertAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.TextAlertAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.Services
{
    public partial class JournalEntryPostingService : IJournalEntryPostingService
    {
        /// <summary>
        /// Each BulkSave and the mapping lookup open their own scope from this factory, and no
        /// scope is kept between calls.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Journal> _journalRepository;
        private readonly IRepository<CustomerAccountCarryForward> _customerAccountCarryForwardRepository;
        private readonly IRepository<SystemGeneralLedgerAccountMapping> _systemGeneralLedgerAccountMappingRepository;
        /// <summary>
        /// Holds mapping summaries under one key per application domain and code, each for five
        /// minutes.
        /// </summary>
        private readonly IAppCache _appCache;
        private readonly IRepository<TextAlert> _textAlertRepository;
        private readonly IRepository<EmailAlert> _emailAlertRepository;
        private readonly IRepository<FiscalCount> _fiscalCountRepository;

        /// <summary>
        /// All eight dependencies are required; they are checked in parameter order, so the
        /// exception names the first null one.
        /// </summary>
        public JournalEntryPostingService(IDbContextScopeFactory dbContextScopeFactory, IRepository<Journal> journalRepository, IRepository<CustomerAccountCarryForward> customerAccountCarryForwardRepository, IRepository<SystemGeneralLedgerAccountMapping> systemGeneralLedgerAccountMappingRepository, IAppCache appCache,
            IRepository<TextAlert> textAlertRepository, IRepository<EmailAlert> emailAlertRepository, IRepository<FiscalCount> fiscalCountRepository)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (journalRepository == null)
                throw new ArgumentNullException("journalRepository");
            if (customerAccountCarryForwardRepository == null)
                throw new ArgumentNullException("customerAccountCarryForwardRepository");
            if (systemGeneralLedgerAccountMappingRepository == null)
                throw new ArgumentNullException("systemGeneralLedgerAccountMappingRepository");
            if (appCache == null)
                throw new ArgumentNullException("appCache");
            if (textAlertRepository == null)
                throw new ArgumentNullException("textAlertRepository");
            if (emailAlertRepository == null)
                throw new ArgumentNullException("emailAlertRepository");
            if (fiscalCountRepository == null)
                throw new ArgumentNullException("fiscalCountRepository");

            _dbContextScopeFactory = dbContextScopeFactory;
            _journalRepository = journalRepository;
            _customerAccountCarryForwardRepository = customerAccountCarryForwardRepository;
            _systemGeneralLedgerAccountMappingRepository = systemGeneralLedgerAccountMappingRepository;
            _appCache = appCache;
            _textAlertRepository = textAlertRepository;
            _emailAlertRepository = emailAlertRepository;
            _fiscalCountRepository = fiscalCountRepository;
        }

        #region IJournalEntryPostingService Members

        /// <summary>
        /// Credits the journal's value to the credit account (and customer account) and debits it
        /// to the debit account (and customer account).
        /// </summary>
        public void PerformDoubleEntry(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, CustomerAccountDTO creditCustomerAccountDTO = null, CustomerAccountDTO debitCustomerAccountDTO = null, Guid? creditCostCenterId = null, Guid? debitCostCenterId = null, string remarks = null)
        {
            // A null DTO leaves that side without a customer account. Reference types are 0 and
            // reference ids are null, as in every overload except the reference one.
            AddEntries(journal, creditChartOfAccountId, debitChartOfAccountId, creditCustomerAccountDTO != null ? creditCustomerAccountDTO.Id : (Guid?)null, debitCustomerAccountDTO != null ? debitCustomerAccountDTO.Id : (Guid?)null, creditCostCenterId, debitCostCenterId, remarks, 0, 0, null, null);
        }

        /// <summary>
        /// creditId and debitId go into the cost center slots of AddEntries, not the customer
        /// account slots, so neither entry carries a customer account.
        /// </summary>
        public void PerformDoubleEntry(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, Guid? creditId, Guid? debitId, string remarks)
        {
            AddEntries(journal, creditChartOfAccountId, debitChartOfAccountId, null, null, creditId, debitId, remarks, 0, 0, null, null);
        }

        /// <summary>
        /// One customer account takes part: on the debit side when customerAccountSide is 0, on the
        /// credit side otherwise.
        /// </summary>
        public void PerformDoubleEntry(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, CustomerAccountDTO customerAccountDTO, int customerAccountSide, Guid? creditCostCenterId = null, Guid? debitCostCenterId = null, string remarks = null)
        {
            var customerAccountId = customerAccountDTO != null ? customerAccountDTO.Id : (Guid?)null;

            // Only the chosen side gets the id and the other side gets null. For example, side 0
            // with a DTO whose id is A gives the debit entry A and the credit entry none.
            AddEntries(journal, creditChartOfAccountId, debitChartOfAccountId, customerAccountSide == 0 ? null : customerAccountId, customerAccountSide == 0 ? customerAccountId : null, creditCostCenterId, debitCostCenterId, remarks, 0, 0, null, null);
        }

        /// <summary>
        /// Each side names the kind of entity it is for (a supplier, a morgue patient...) and its id.
        /// </summary>
        public void PerformDoubleEntry(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, int creditReferenceType, int debitReferenceType, Guid creditReferenceId, Guid debitReferenceId)
        {
            // No customer accounts, cost centers or remarks are set here; both entries carry only
            // their reference type and id.
            AddEntries(journal, creditChartOfAccountId, debitChartOfAccountId, null, null, null, null, null, creditReferenceType, debitReferenceType, creditReferenceId, debitReferenceId);
        }

        /// <summary>
        /// One entry of the given (signed) amount: the other sides are added by further single entries.
        /// </summary>
        public void PerformSingleEntry(Journal journal, Guid chartOfAccountId, decimal amount, Guid? costCenterId = null, string remarks = null)
        {
            // The chart account id fills both account slots of the factory, where a double entry
            // puts the other side's account second. A null journal fails when JournalEntries is
            // read. The caller chooses the signs: crediting 100 against debits of 60 and 40 takes
            // amounts 100, -60 and -40, which sum to zero as a double entry's two entries do.
            journal.JournalEntries.Add(JournalEntryFactory.CreateJournalEntry(journal, chartOfAccountId, chartOfAccountId, null, amount, costCenterId, remarks));
        }

        public void PerformSingleEntry(Journal journal, Guid chartOfAccountId, Guid customerAccountId, decimal amount, Guid? costCenterId = null, string remarks = null)
        {
            // Same as above, except that the entry also carries the customer account id.
            journal.JournalEntries.Add(JournalEntryFactory.CreateJournalEntry(journal, chartOfAccountId, chartOfAccountId, customerAccountId, amount, costCenterId, remarks));
        }

        /// <summary>
        /// Saves the journals with their entries, and the carry-forwards, in one unit of work of
        /// its own, then tells the callback how many rows it wrote or why it failed.
        /// </summary>
        public void BulkSave(ServiceHeader serviceHeader, Action<BulkCopyWrapper> callback, List<Journal> journals, List<CustomerAccountCarryForward> customerAccountCarryForwards = null)
        {
            // The wrapper carries either the row count or the exception's details to the callback;
            // nothing is rethrown.
            var result = new BulkCopyWrapper();

            try
            {
                // A null list counts as empty, so journals or carry-forwards may be saved alone;
                // both kinds are added before one SaveChanges call.
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.None))
                {
                    (journals ?? new List<Journal>()).ForEach(journal => _journalRepository.Add(journal, serviceHeader));

                    (customerAccountCarryForwards ?? new List<CustomerAccountCarryForward>()).ForEach(customerAccountCarryForward => _customerAccountCarryForwardRepository.Add(customerAccountCarryForward, serviceHeader));

                    // The fiscal count overload reads this count and goes on only if it is above
                    // zero.
                    result.RowCount = scope.SaveChanges(serviceHeader);
                }
            }
            catch (Exception exception)
            {
                // Any exception from adding or saving ends up here; the flag and the message are
                // all the callback learns of it.
                result.ExceptionRaised = true;
                result.ExceptionMessage = exception.GetFullMessage();
            }

            // This runs after the scope is disposed and outside the try, whether the save worked
            // or not, so an exception thrown by the callback reaches the caller.
            if (callback != null)
                callback(result);
        }

        public SystemGeneralLedgerAccountMappingSummaryDTO GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(int systemGeneralLedgerAccountCode, ServiceHeader serviceHeader)
        {
            // For example, code 7 under domain D gives the key
            // SystemGeneralLedgerAccountMapping_D_7, so application domains never share an entry.
            var key = string.Format("SystemGeneralLedgerAccountMapping_{0}_{1}", serviceHeader.ApplicationDomainName, systemGeneralLedgerAccountCode);

            // The factory runs only when the key is missing, and it reads in a read-only scope.
            // The entry expires five minutes after it is added, so a changed mapping can be served
            // in its old form for up to five minutes.
            var mapping = _appCache.GetOrAdd(key, () =>
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = new DirectSpecification<SystemGeneralLedgerAccountMapping>(x => x.SystemGeneralLedgerAccountCode == systemGeneralLedgerAccountCode);

                    var mappings = _systemGeneralLedgerAccountMappingRepository.AllMatching(specification, serviceHeader);

                    // If a code has several mappings the first one returned is used; if it has
                    // none the factory yields null.
                    return mappings.Count > 0 ? mappings[0].ProjectedAs<SystemGeneralLedgerAccountMappingSummaryDTO>() : null;
                }
            }, DateTimeOffset.Now.AddMinutes(5));

            // A code not mapped yet is not remembered, so that its mapping counts as soon as it is made.
            if (mapping == null)
                _appCache.Remove(key);

            return mapping;
        }

        #endregion

        /// <summary>
        /// Appends two entries valued from journal.TotalValue: the credit account gets +TotalValue
        /// and the debit account gets -TotalValue. Each entry names the other side's account in the
        /// second account slot. With a TotalValue of 2,500, the entries are +2,500 and -2,500 and
        /// sum to zero. Each side keeps its own customer account, cost center and reference, and
        /// the remarks are shared.
        /// </summary>
        private static void AddEntries(Journal journal, Guid creditChartOfAccountId, Guid debitChartOfAccountId, Guid? creditCustomerAccountId, Guid? debitCustomerAccountId, Guid? creditCostCenterId, Guid? debitCostCenterId, string remarks, int creditReferenceType, int debitReferenceType, Guid? creditReferenceId, Guid? debitReferenceId)
        {
            // Checking here makes every PerformDoubleEntry overload reject a null journal with
            // ArgumentNullException before any entry is added.
            if (journal == null)
                throw new ArgumentNullException("journal");

            journal.JournalEntries.Add(JournalEntryFactory.CreateJournalEntry(journal, creditChartOfAccountId, debitChartOfAccountId, creditCustomerAccountId, journal.TotalValue, creditCostCenterId, remarks, creditReferenceType, creditReferenceId));

            // Multiplying by decimal.MinusOne makes the debit the exact negative of the credit,
            // with no rounding.
            journal.JournalEntries.Add(JournalEntryFactory.CreateJournalEntry(journal, debitChartOfAccountId, creditChartOfAccountId, debitCustomerAccountId, journal.TotalValue * decimal.MinusOne, debitCostCenterId, remarks, debitReferenceType, debitReferenceId));
        }
    }
}
