/*
 * Manages bank reconciliation periods and the entries and discrepancies that belong to them, using
 * generic repositories, a journal posting service and raw SQL helpers. A new period is saved
 * first. A background task then seeds it with unreconciled entries and discrepancies carried over
 * from its parent period, plus the ledger transactions on its bank account within its duration,
 * all written by bulk insert. An entry added later posts a balanced journal first and, once the
 * bulk save reports rows, records the bank-side journal entries as reconciled. Status changes on
 * periods, entries and discrepancies are plain writes, and several queries return null rather than
 * empty lists. Balances are reported by combining ledger totals with the net of open
 * discrepancies, and database work runs in short-lived scopes opened inside each operation,
 * read-only for queries.
 */
namespace Application.MainBoundedContext.AccountsModule.Services
{
    using Valrezo.EntityFramework.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain.Seedwork;
    using Domain.Seedwork.Specification;
    using Domain.MainBoundedContext.ValueObjects;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationPeriodAgg;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationEntryAgg;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.BankReconciliationDiscrepancyAgg;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
    using Infrastructure.Crosscutting.Framework.Utils;
    using DTO;
    using DTO.AccountsModule;
    using DTO.Extensions;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalEntryAgg;
    using Application.MainBoundedContext.Services;
    using System.Threading.Tasks;

    /// <summary>
    /// Holds no state beyond its injected dependencies. Writes go through a scope from
    /// _dbContextScopeFactory that is opened and disposed inside the operation, and SaveChanges on
    /// that scope is what persists repository changes.
    /// </summary>
    public class BankReconciliationPeriodAppService : IBankReconciliationPeriodAppService
    {
        #region Fields

        /// <summary>
        /// Operations open their own scopes from this factory: Create for writes that end in
        /// SaveChanges, CreateReadOnly for queries. Code run on background tasks opens fresh
        /// scopes, since the caller's using block has already ended by then.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;        
        /// <summary>
        /// Repositories for the three aggregates. The entry and discrepancy repositories also
        /// supply the pluralized names used to build the bulk-insert table names.
        /// </summary>
        private readonly IRepository<BankReconciliationPeriod> _bankReconciliationPeriodRepository;
        private readonly IRepository<BankReconciliationEntry> _bankReconciliationEntryRepository;
        private readonly IRepository<BankReconciliationDiscrepancy> _bankReconciliationDiscrepancyRepository;
        /// <summary>
        /// Supplies general ledger transactions for a chart account and date range, together with
        /// the brought-forward and carried-forward balances and the debit and credit totals used in
        /// reports.
        /// </summary>
        private readonly IJournalEntryAppService _journalEntryAppService;
        /// <summary>
        /// Builds the two sides of an adjustment journal and saves journals in bulk, reporting the
        /// outcome through a callback.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Goes around the repositories for the bulk inserts of seeded entries and discrepancies,
        /// and for the reconciled total of a period.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Rejects each missing dependency with ArgumentNullException naming the parameter, so a
        /// service built without one fails at construction rather than on first use.
        /// </summary>
        public BankReconciliationPeriodAppService(
            IDbContextScopeFactory dbContextScopeFactory,            
            IRepository<BankReconciliationPeriod> bankReconciliationPeriodRepository,
            IRepository<BankReconciliationEntry> bankReconciliationEntryRepository,
            IRepository<BankReconciliationDiscrepancy> bankReconciliationDiscrepancyRepository,
            IJournalEntryAppService journalEntryAppService,
            IJournalEntryPostingService journalEntryPostingService,
            ISqlCommandAppService sqlCommandAppService)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (bankReconciliationPeriodRepository == null)
            {
                throw new ArgumentNullException("bankReconciliationPeriodRepository");
            }

            if (bankReconciliationEntryRepository == null)
            {
                throw new ArgumentNullException("bankReconciliationEntryRepository");
            }

            if (bankReconciliationDiscrepancyRepository == null)
            {
                throw new ArgumentNullException("bankReconciliationDiscrepancyRepository");
            }

            if (journalEntryAppService == null)
            {
                throw new ArgumentNullException("journalEntryAppService");
            }

            if (journalEntryPostingService == null)
            {
                throw new ArgumentNullException("journalEntryPostingService");
            }

            if (sqlCommandAppService == null)
            {
                throw new ArgumentNullException("sqlCommandAppService");
            }

            _dbContextScopeFactory = dbContextScopeFactory;
            _bankReconciliationPeriodRepository = bankReconciliationPeriodRepository;
            _bankReconciliationEntryRepository = bankReconciliationEntryRepository;
            _bankReconciliationDiscrepancyRepository = bankReconciliationDiscrepancyRepository;
            _journalEntryAppService = journalEntryAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _sqlCommandAppService = sqlCommandAppService;
        }

        #endregion Constructors

        #region IBankReconciliationPeriodAppService Members

        /// <summary>
        /// Returns the saved period as a DTO, or null when the input is null or the save reported
        /// no rows. Seeding of entries and discrepancies runs afterwards on a thread-pool task that
        /// is not awaited. The DTO therefore comes back before seeding ends, and the caller sees
        /// neither its completion nor any exception it throws.
        /// </summary>
        public BankReconciliationPeriodDTO AddNewBankReconciliationPeriod(BankReconciliationPeriodDTO bankReconciliationPeriodDTO, ServiceHeader serviceHeader)
        {
            if (bankReconciliationPeriodDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    // Built from the DTO's start and end dates. The same two dates later decide
                    // which ledger transactions are seeded into the period.
                    var duration = new Duration(bankReconciliationPeriodDTO.DurationStartDate, bankReconciliationPeriodDTO.DurationEndDate);

                    var bankReconciliationPeriod = BankReconciliationPeriodFactory.CreateBankReconciliationPeriod(
                        bankReconciliationPeriodDTO.ParentId,
                        bankReconciliationPeriodDTO.ChartOfAccountId,
                        duration,
                        bankReconciliationPeriodDTO.BankBranchName,
                        bankReconciliationPeriodDTO.BankAccountNumber,
                        bankReconciliationPeriodDTO.BankAccountBalance,
                        bankReconciliationPeriodDTO.Remarks);

                    // New periods start as Prepared whatever status the DTO carries.
                    // CloseBankReconciliationPeriod acts only on periods in this status.
                    bankReconciliationPeriod.Status = (byte)BankReconciliationPeriodStatus.Prepared;

                    _bankReconciliationPeriodRepository.Add(bankReconciliationPeriod, serviceHeader);

                    int resultCount = dbContextScope.SaveChanges(serviceHeader);

                    // Reassigning the DTO to the projection gives the caller, and the background
                    // task below, the stored Id that links every seeded row to this period. A zero
                    // count yields null, which also skips seeding.
                    bankReconciliationPeriodDTO = resultCount > 0 ? bankReconciliationPeriod.ProjectedAs<BankReconciliationPeriodDTO>() : null;
                }

                if (bankReconciliationPeriodDTO != null)
                {
                    // The closure captures bankReconciliationPeriodDTO and serviceHeader. Every
                    // lookup inside opens its own read-only scope, because the write scope above
                    // was disposed before this task starts.
                    Task.Run(() =>
                    {
                        // Rows from the parent and from the ledger accumulate in these lists, so
                        // each kind reaches the database in one bulk insert at the end rather than
                        // through the repositories.
                        var bankReconciliationEntries = new List<BankReconciliationEntry>();
                        var bankReconciliationDiscrepancies = new List<BankReconciliationDiscrepancy>();

                        // Only a period with a parent inherits outstanding items; a root period is
                        // seeded from the ledger alone. A ParentId that matches no stored period
                        // is treated like no parent, because FindBankReconciliationPeriod then
                        // returns null.
                        if (bankReconciliationPeriodDTO.ParentId != null)
                        {
                            var parentBankReconciliationPeriodDTO = FindBankReconciliationPeriod((Guid)bankReconciliationPeriodDTO.ParentId, serviceHeader);

                            if (parentBankReconciliationPeriodDTO != null)
                            {
                                // Each entry still unreconciled in the parent becomes a new row in
                                // the new period, keeping the parent's JournalEntryId and Remarks.
                                // The null test is needed because the finder returns null instead
                                // of an empty list.
                                var parentBankReconciliationEntries = FindUnreconciledBankReconciliationEntries(parentBankReconciliationPeriodDTO.Id, serviceHeader);
                                if (parentBankReconciliationEntries != null && parentBankReconciliationEntries.Any())
                                {
                                    foreach (var bankReconciliationEntryDTO in parentBankReconciliationEntries)
                                    {
                                        var bankReconciliationEntry = BankReconciliationEntryFactory.CreateBankReconciliationEntry(
                                            bankReconciliationPeriodDTO.Id,
                                            bankReconciliationEntryDTO.JournalEntryId,
                                            bankReconciliationEntryDTO.Remarks);

                                        // Carried entries restart as Unreconciled in the new
                                        // period, and the parent's own rows are left unchanged.
                                        bankReconciliationEntry.Status = (byte)BankReconciliationEntryStatus.Unreconciled;

                                        bankReconciliationEntries.Add(bankReconciliationEntry);
                                    }
                                }

                                // Discrepancies carry forward the same way, copying
                                // AdjustmentType, Amount, ValueDate and Remarks. Once stored, they
                                // count in ComputeUnreconciledDiscrepancyBalance for the new
                                // period.
                                var parentBankReconciliationDiscrepancies = FindUnreconciledBankReconciliationDiscrepancies(parentBankReconciliationPeriodDTO.Id, serviceHeader);
                                if (parentBankReconciliationDiscrepancies != null && parentBankReconciliationDiscrepancies.Any())
                                {
                                    foreach (var bankReconciliationDiscrepancyDTO in parentBankReconciliationDiscrepancies)
                                    {
                                        var bankReconciliationDiscrepancy = BankReconciliationDiscrepancyFactory.CreateBankReconciliationDiscrepancy(
                                            bankReconciliationPeriodDTO.Id,
                                            bankReconciliationDiscrepancyDTO.AdjustmentType,
                                            bankReconciliationDiscrepancyDTO.Amount,
                                            bankReconciliationDiscrepancyDTO.ValueDate,
                                            bankReconciliationDiscrepancyDTO.Remarks);

                                        bankReconciliationDiscrepancy.Status = (byte)BankReconciliationDiscrepancyStatus.Unreconciled;

                                        bankReconciliationDiscrepancies.Add(bankReconciliationDiscrepancy);
                                    }
                                }
                            }
                        }

                        //Select Journal Entries within the bankReconciliationPeriodDTO.DurationStartDate - bankReconciliationPeriodDTO.DurationEndDate
                        var generalLedgerTransactions = _journalEntryAppService.FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(
                            bankReconciliationPeriodDTO.ChartOfAccountId,
                            bankReconciliationPeriodDTO.DurationStartDate,
                            bankReconciliationPeriodDTO.DurationEndDate,
                            null,
                            (int)GeneralLedgerTransactionFilter.WithinDurationPeriodFrom,
                            (int)GeneralLedgerTransactionStatus.ForBankReconciliation,
                            false,
                            serviceHeader);

                        // Each ledger transaction in the returned page becomes an Unreconciled
                        // entry pointing at that transaction's Id, with no remarks. These Ids are
                        // not compared with the carried entries, so a journal entry present in
                        // both sources yields two rows.
                        if (generalLedgerTransactions != null && generalLedgerTransactions.PageCollection != null)
                        {
                            foreach (var generalLedgerTransaction in generalLedgerTransactions.PageCollection)
                            {
                                var bankReconciliationEntry = BankReconciliationEntryFactory.CreateBankReconciliationEntry(
                                    bankReconciliationPeriodDTO.Id,
                                    generalLedgerTransaction.Id);

                                bankReconciliationEntry.Status = (byte)BankReconciliationEntryStatus.Unreconciled;

                                bankReconciliationEntries.Add(bankReconciliationEntry);
                            }
                        }

                        // Entities are copied into flat bulk-copy DTOs. CreatedBy comes from the
                        // service header, while Id, SequentialId and CreatedDate are read from the
                        // entity as the factory left them.
                        if (bankReconciliationEntries.Any())
                        {
                            var bcpReconciliationEntries = new List<BankReconciliationEntryBulkCopyDTO>();
                            bankReconciliationEntries.ForEach(p => bcpReconciliationEntries.Add(new BankReconciliationEntryBulkCopyDTO()
                            {
                                Id = p.Id,
                                SequentialId = p.SequentialId,
                                BankReconciliationPeriodId = p.BankReconciliationPeriodId,
                                JournalEntryId = p.JournalEntryId,
                                Remarks = p.Remarks,
                                Status = p.Status,

                                CreatedBy = serviceHeader.ApplicationUserName,
                                CreatedDate = p.CreatedDate
                            }));

                            // The table name is the configured TablePrefix joined directly to the
                            // repository's pluralized entity name, with no separator added: a
                            // prefix P and a name N give PN.
                            _sqlCommandAppService.BulkInsert<BankReconciliationEntryBulkCopyDTO>(
                                string.Format("{0}{1}", DefaultSettings.Instance.TablePrefix, _bankReconciliationEntryRepository.Pluralize()),
                                bcpReconciliationEntries,
                                serviceHeader);
                        }

                        // Discrepancies get the same treatment, written into the table named from
                        // the discrepancy repository. Their bulk-copy rows carry no SequentialId,
                        // unlike entries.
                        if (bankReconciliationDiscrepancies.Any())
                        {
                            var bcpReconciliationDiscrepancies = new List<BankReconciliationDiscrepancyBulkCopyDTO>();
                            bankReconciliationDiscrepancies.ForEach(p => bcpReconciliationDiscrepancies.Add(new BankReconciliationDiscrepancyBulkCopyDTO()
                            {
                                Id = p.Id,
                                BankReconciliationPeriodId = p.BankReconciliationPeriodId,
                                AdjustmentType = p.AdjustmentType,
                                Amount = p.Amount,
                                ValueDate = p.ValueDate,
                                Remarks = p.Remarks,
                                Status = p.Status,

                                CreatedBy = serviceHeader.ApplicationUserName,
                                CreatedDate = p.CreatedDate
                            }));

                            _sqlCommandAppService.BulkInsert<BankReconciliationDiscrepancyBulkCopyDTO>(
                                string.Format("{0}{1}", DefaultSettings.Instance.TablePrefix, _bankReconciliationDiscrepancyRepository.Pluralize()),
                                bcpReconciliationDiscrepancies,
                                serviceHeader);
                        }
                    });
                }

                // Returned while the background seeding may still be running. Null here means the
                // save wrote no rows and no seeding was started.
                return bankReconciliationPeriodDTO;
            }

            // A null input adds nothing and returns null.
            return null;
        }

        /// <summary>
        /// Returns false for a null DTO, an empty Id or an Id with no stored period. Otherwise the
        /// DTO's values are merged onto the stored entity and saved. True means the save reported a
        /// non-negative count, so an update that changes nothing still returns true.
        /// </summary>
        public bool UpdateBankReconciliationPeriod(BankReconciliationPeriodDTO bankReconciliationPeriodDTO, ServiceHeader serviceHeader)
        {
            if (bankReconciliationPeriodDTO == null || bankReconciliationPeriodDTO.Id == Guid.Empty)
            {
                return false;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var bankReconciliationPeriod = _bankReconciliationPeriodRepository.Get(bankReconciliationPeriodDTO.Id, serviceHeader);
                if (bankReconciliationPeriod != null)
                {
                    // A fresh entity built from the DTO is the merge source. Duration comes from
                    // the stored period rather than the DTO, so start and end dates cannot be
                    // changed here. Copying Status across keeps the stored status instead of
                    // whatever the factory sets.
                    var source = BankReconciliationPeriodFactory.CreateBankReconciliationPeriod(
                        bankReconciliationPeriodDTO.ParentId,
                        bankReconciliationPeriodDTO.ChartOfAccountId,
                        bankReconciliationPeriod.Duration,
                        bankReconciliationPeriodDTO.BankBranchName,
                        bankReconciliationPeriodDTO.BankAccountNumber,
                        bankReconciliationPeriodDTO.BankAccountBalance,
                        bankReconciliationPeriodDTO.Remarks);

                    source.Status = bankReconciliationPeriod.Status;

                    // The tracked entity is the merge target, so the SaveChanges below writes the
                    // merged values.
                    _bankReconciliationPeriodRepository.Merge(bankReconciliationPeriod, source, serviceHeader);

                    int resultCount = dbContextScope.SaveChanges(serviceHeader);
                    return resultCount >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Records an authorization decision on a period that is still Prepared. Close moves it to
        /// CloseAuthorized and UnClose to UnCloseAuthorized, stamping the remarks, the caller's
        /// user name and the local time. A null DTO, a missing period or a period already
        /// authorized returns false.
        /// </summary>
        public bool CloseBankReconciliationPeriod(BankReconciliationPeriodDTO bankReconciliationPeriodDTO, int bankReconciliationPeriodAuthOption, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            bool operationResult = false;

            if (bankReconciliationPeriodDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var bankReconciliationPeriod = _bankReconciliationPeriodRepository.Get(bankReconciliationPeriodDTO.Id, serviceHeader);
                    // The Prepared check guards both branches. Once either authorized status is
                    // written, repeating the call leaves the row as it is and returns false, so a
                    // decision can be taken only once.
                    if (bankReconciliationPeriod != null && bankReconciliationPeriod.Status == (byte)BankReconciliationPeriodStatus.Prepared)
                    {
                        // The integer option is cast directly to the enum. A value matching
                        // neither case changes nothing, yet SaveChanges still runs, and a
                        // non-negative count from it makes the method return true.
                        switch ((BankReconciliationPeriodAuthOption)bankReconciliationPeriodAuthOption)
                        {
                            case BankReconciliationPeriodAuthOption.Close:

                                bankReconciliationPeriod.Status = (byte)BankReconciliationPeriodStatus.CloseAuthorized;
                                bankReconciliationPeriod.AuthorizationRemarks = bankReconciliationPeriodDTO.AuthorizationRemarks;
                                bankReconciliationPeriod.AuthorizedBy = serviceHeader.ApplicationUserName;
                                // DateTime.Now records the server's local time, not UTC; the
                                // UnClose branch stamps the time the same way.
                                bankReconciliationPeriod.AuthorizedDate = DateTime.Now;

                                break;
                            case BankReconciliationPeriodAuthOption.UnClose:

                                bankReconciliationPeriod.Status = (byte)BankReconciliationPeriodStatus.UnCloseAuthorized;
                                bankReconciliationPeriod.AuthorizationRemarks = bankReconciliationPeriodDTO.AuthorizationRemarks;
                                bankReconciliationPeriod.AuthorizedBy = serviceHeader.ApplicationUserName;
                                bankReconciliationPeriod.AuthorizedDate = DateTime.Now;

                                break;
                        }

                        operationResult = dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }
            }

            return operationResult;
        }

        /// <summary>
        /// Turns a bank-side adjustment into a posted journal and then a reconciled entry. The
        /// period supplies the bank's chart account, account number and end date. The DTO supplies
        /// the amount, counter account, posting period and branch. Returns true only if the
        /// callback's save wrote rows. It stays false when the DTO is null, the period is missing
        /// or the callback never sets it.
        /// </summary>
        public bool AddNewBankReconciliationEntry(BankReconciliationEntryDTO bankReconciliationEntryDTO, ServiceHeader serviceHeader)
        {
            bool operationResult = false;

            if (bankReconciliationEntryDTO != null)
            {
                var bankReconciliationPeriodDTO = FindBankReconciliationPeriod(bankReconciliationEntryDTO.BankReconciliationPeriodId, serviceHeader);
                if (bankReconciliationPeriodDTO != null)
                {
                    //Note: ValueDate of JournalEntryDTO in question's value = BankReconciliationPeriod.DurationEndDate.Last()
                    bankReconciliationEntryDTO.JournalEntryValueDate = (DateTime?)UberUtil.GetLastDayOfMonth(bankReconciliationPeriodDTO.DurationEndDate);

                    // Stays empty when the posting period or branch is missing, or when the
                    // adjustment type is neither Charge nor Interest. BulkSave is still called,
                    // with the empty list.
                    var journals = new List<Journal>();

                    // Both Ids are needed for the journal header, and the casts inside rely on
                    // this test. JournalEntryChartOfAccountId is cast without a test, so a null
                    // there throws InvalidOperationException from the Nullable cast.
                    if (bankReconciliationEntryDTO.JournalEntryJournalPostingPeriodId != null && bankReconciliationEntryDTO.JournalEntryJournalBranchId != null)
                    {
                        switch ((BankReconciliationAdjustmentType)bankReconciliationEntryDTO.AdjustmentType)
                        {
                            case BankReconciliationAdjustmentType.Charge://Acting as Credit-Memo: Debit  Bank Account with charge incurred

                                // Both cases build the journal the same way: the amount, remarks,
                                // adjustment description, the period's bank account number,
                                // voucher type Transfer and the month-end value date set above.
                                var journal1 = JournalFactory.CreateJournal(
                                    null,
                                    (Guid)bankReconciliationEntryDTO.JournalEntryJournalPostingPeriodId,
                                    (Guid)bankReconciliationEntryDTO.JournalEntryJournalBranchId, null,
                                    bankReconciliationEntryDTO.JournalEntryAmount,
                                    bankReconciliationEntryDTO.Remarks,
                                    bankReconciliationEntryDTO.AdjustmentTypeDescription,
                                    bankReconciliationPeriodDTO.BankAccountNumber,
                                    bankReconciliationEntryDTO.ModuleNavigationItemCode,
                                    (int)VoucherType.Transfer,
                                    bankReconciliationEntryDTO.JournalEntryValueDate, serviceHeader);

                                // For a charge, the period's chart account is the first account
                                // argument and the counter account the second. The interest case
                                // passes the same two accounts in reverse order, and that is all
                                // that separates the two postings here.
                                _journalEntryPostingService.PerformDoubleEntry(journal1, bankReconciliationPeriodDTO.ChartOfAccountId,
                                    (Guid)bankReconciliationEntryDTO.JournalEntryChartOfAccountId);

                                journals.Add(journal1);

                                break;
                            case BankReconciliationAdjustmentType.Interest://Acting as Debit-Memo: Credit Bank Account with interest earned
                                var journal2 = JournalFactory.CreateJournal(
                                    null,
                                    (Guid)bankReconciliationEntryDTO.JournalEntryJournalPostingPeriodId, (Guid)bankReconciliationEntryDTO.JournalEntryJournalBranchId, null,
                                    bankReconciliationEntryDTO.JournalEntryAmount,
                                    bankReconciliationEntryDTO.Remarks,
                                    bankReconciliationEntryDTO.AdjustmentTypeDescription,
                                    bankReconciliationPeriodDTO.BankAccountNumber,
                                    bankReconciliationEntryDTO.ModuleNavigationItemCode,
                                    (int)VoucherType.Transfer,
                                    bankReconciliationEntryDTO.JournalEntryValueDate, serviceHeader);

                                // Same two accounts as the charge case, swapped.
                                _journalEntryPostingService.PerformDoubleEntry(journal2, (Guid)bankReconciliationEntryDTO.JournalEntryChartOfAccountId,
                                    bankReconciliationPeriodDTO.ChartOfAccountId);

                                journals.Add(journal2);

                                break;
                        }
                    }

                    // The callback receives a result whose RowCount gates the second step, so
                    // reconciliation entries are written only when the journal save reports rows.
                    _journalEntryPostingService.BulkSave(serviceHeader, cb =>
                    {
                        if (cb.RowCount > 0)
                        {
                            using (var dbContextScope = _dbContextScopeFactory.Create())
                            {
                                foreach (var journal in journals)
                                {
                                    foreach (var journalEntry in journal.JournalEntries)
                                    {
                                        // Only journal entries on the period's bank chart account
                                        // are linked to the period, and they are marked Reconciled
                                        // immediately. The counter-account side of each journal
                                        // gets no reconciliation entry.
                                        if (journalEntry.ChartOfAccountId == bankReconciliationPeriodDTO.ChartOfAccountId)
                                        {
                                            var bankReconciliationEntry = BankReconciliationEntryFactory.CreateBankReconciliationEntry(
                                                    bankReconciliationEntryDTO.BankReconciliationPeriodId,
                                                    journalEntry.Id,
                                                    bankReconciliationEntryDTO.Remarks);

                                            bankReconciliationEntry.Status = (byte)BankReconciliationEntryStatus.Reconciled;
                                            _bankReconciliationEntryRepository.Add(bankReconciliationEntry, serviceHeader);
                                        }
                                    }
                                }

                                // Uses its own write scope inside the callback and sets the
                                // captured operationResult, which is what the method returns.
                                operationResult = dbContextScope.SaveChanges(serviceHeader) > 0;
                            }
                        }
                    }, journals: journals);
                }
            }

            return operationResult;
        }

        /// <summary>
        /// Sets every listed entry to one status value, looking each up by Id. Ids with no stored
        /// entry are skipped without error. In an unchecked context the int-to-byte cast keeps only
        /// the low eight bits, so 256 would store 0. An empty list still runs SaveChanges and
        /// returns true; only a null list returns false.
        /// </summary>
        public bool UpdateBankReconciliationEntries(List<BankReconciliationEntryDTO> bankReconciliationEntryDTOs, int bankReconciliationEntryStatus, ServiceHeader serviceHeader)
        {
            if (bankReconciliationEntryDTOs == null)
            {
                return false;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                foreach (var bankReconciliationEntryDTO in bankReconciliationEntryDTOs)
                {
                    // One Get per DTO, all in the same scope, so the single SaveChanges below
                    // writes every change together.
                    var bankReconciliationEntry = _bankReconciliationEntryRepository.Get(bankReconciliationEntryDTO.Id, serviceHeader);
                    if (bankReconciliationEntry != null)
                    {
                        bankReconciliationEntry.Status = (byte)bankReconciliationEntryStatus;
                    }
                }

                int resultCount = dbContextScope.SaveChanges(serviceHeader);
                return resultCount >= 0;
            }
        }

        /// <summary>
        /// Adds one discrepancy as Unreconciled, ignoring any status on the DTO. Unlike the update
        /// methods, success here needs the save to report at least one row. The period Id is used
        /// as given, with no lookup of the period.
        /// </summary>
        public bool AddNewBankReconciliationDiscrepancy(BankReconciliationDiscrepancyDTO bankReconciliationDiscrepancyDTO, ServiceHeader serviceHeader)
        {
            bool operationResult = false;

            if (bankReconciliationDiscrepancyDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    var bankReconciliationDiscrepancy = BankReconciliationDiscrepancyFactory.CreateBankReconciliationDiscrepancy(
                        bankReconciliationDiscrepancyDTO.BankReconciliationPeriodId,
                        bankReconciliationDiscrepancyDTO.AdjustmentType,
                        bankReconciliationDiscrepancyDTO.Amount,
                        bankReconciliationDiscrepancyDTO.ValueDate,
                        bankReconciliationDiscrepancyDTO.Remarks);

                    bankReconciliationDiscrepancy.Status = (byte)BankReconciliationDiscrepancyStatus.Unreconciled;

                    _bankReconciliationDiscrepancyRepository.Add(bankReconciliationDiscrepancy, serviceHeader);
                    operationResult = dbContextScope.SaveChanges(serviceHeader) > 0;
                }                
            }

            return operationResult;
        }

        /// <summary>
        /// Works like UpdateBankReconciliationEntries, but for discrepancies. The status argument
        /// is written to each discrepancy found by Id, missing ones are skipped, an empty list
        /// returns true and only a null list returns false.
        /// </summary>
        public bool UpdateBankReconciliationDiscrepancies(List<BankReconciliationDiscrepancyDTO> bankReconciliationDiscrepancyDTOs, int bankReconciliationEntryStatus, ServiceHeader serviceHeader)
        {
            if (bankReconciliationDiscrepancyDTOs == null)
            {
                return false;
            }

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                foreach (var bankReconciliationDiscrepancyDTO in bankReconciliationDiscrepancyDTOs)
                {
                    var bankReconciliationDiscrepancy = _bankReconciliationDiscrepancyRepository.Get(bankReconciliationDiscrepancyDTO.Id, serviceHeader);
                    if (bankReconciliationDiscrepancy != null)
                    {
                        bankReconciliationDiscrepancy.Status = (byte)bankReconciliationEntryStatus;
                    }
                }

                int resultCount = dbContextScope.SaveChanges(serviceHeader);
                return resultCount >= 0;
            }
        }

        /// <summary>
        /// Loads the periods matching ParentBankReconciliationPeriods with their Children
        /// navigation included, then projects them to DTOs. Returns null rather than an empty list
        /// when nothing matches. A one-argument call binds to this overload rather than the one
        /// with optional flags, because C# prefers the candidate that needs no default values.
        /// </summary>
        public List<BankReconciliationPeriodDTO> FindBankReconciliationPeriods(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BankReconciliationPeriod> parentBankReconciliationPeriodsSpec = BankReconciliationPeriodSpecifications.ParentBankReconciliationPeriods();
                var bankReconciliationPeriods = _bankReconciliationPeriodRepository.AllMatching(parentBankReconciliationPeriodsSpec, serviceHeader, d => d.Children);

                if (bankReconciliationPeriods != null && bankReconciliationPeriods.Any())
                {
                    return bankReconciliationPeriods.ProjectedAsCollection<BankReconciliationPeriodDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Flattens the period tree into one list in pre-order, each node followed by all its
        /// descendants, and stamps each copy with its Depth. With traverseTree false, the projected
        /// list is returned unchanged, Depth is not computed and updateDepth has no effect. Returns
        /// null when the base query finds nothing.
        /// </summary>
        public List<BankReconciliationPeriodDTO> FindBankReconciliationPeriods(ServiceHeader serviceHeader, bool updateDepth = false, bool traverseTree = true)
        {
            // Resolves to the one-parameter overload above.
            List<BankReconciliationPeriodDTO> bankReconciliationPeriodsList = FindBankReconciliationPeriods(serviceHeader);
            if (bankReconciliationPeriodsList != null && bankReconciliationPeriodsList.Any())
            {
                var bankReconciliationPeriodsTraversed = new List<BankReconciliationPeriodDTO>();

                // Declared as null first so the lambda can refer to itself for the recursive call
                // on children.
                Action<BankReconciliationPeriodDTO> traverse = null;
                traverse = node =>
                {
                    //Update Depth
                    int Depth = 0;
                    var tempNode = node;
                    // Depth is the number of Parent links up to the top: a node with no Parent is
                    // 0, its child 1 and a grandchild 2. A node whose Parent reference is null
                    // counts as 0 even if ParentId is set.
                    while (tempNode.Parent != null)
                    {
                        tempNode = tempNode.Parent;
                        Depth++;
                    }

                    // A new DTO is built instead of reusing node, so the flattened list holds
                    // copies carrying the computed Depth. Parent and Children are not copied.
                    var bankReconciliationPeriodDTO = new BankReconciliationPeriodDTO();
                    bankReconciliationPeriodDTO.Id = node.Id;
                    bankReconciliationPeriodDTO.ParentId = node.ParentId;
                    bankReconciliationPeriodDTO.ChartOfAccountId = node.ChartOfAccountId;
                    bankReconciliationPeriodDTO.ChartOfAccountAccountType = node.ChartOfAccountAccountType;
                    bankReconciliationPeriodDTO.ChartOfAccountAccountCode = node.ChartOfAccountAccountCode;
                    bankReconciliationPeriodDTO.ChartOfAccountAccountName = node.ChartOfAccountAccountName;
                    bankReconciliationPeriodDTO.DurationStartDate = node.DurationStartDate;
                    bankReconciliationPeriodDTO.DurationEndDate = node.DurationEndDate;
                    bankReconciliationPeriodDTO.BankBranchName = node.BankBranchName;
                    bankReconciliationPeriodDTO.BankAccountNumber = node.BankAccountNumber;
                    bankReconciliationPeriodDTO.BankAccountBalance = node.BankAccountBalance;
                    bankReconciliationPeriodDTO.Remarks = node.Remarks;
                    bankReconciliationPeriodDTO.Depth = Depth;
                    bankReconciliationPeriodDTO.Status = node.Status;
                    bankReconciliationPeriodDTO.AuthorizedBy = node.AuthorizedBy;
                    bankReconciliationPeriodDTO.AuthorizationRemarks = node.AuthorizationRemarks;
                    bankReconciliationPeriodDTO.AuthorizedDate = node.AuthorizedDate;
                    bankReconciliationPeriodDTO.CreatedBy = node.CreatedBy;
                    bankReconciliationPeriodDTO.CreatedDate = node.CreatedDate;

                    bankReconciliationPeriodsTraversed.Add(bankReconciliationPeriodDTO);

                    // Traverse children
                    if (node.Children != null)
                    {
                        foreach (var item in node.Children)
                        {
                            traverse(item);
                        }
                    }
                };

                if (traverseTree)
                {
                    foreach (var item in bankReconciliationPeriodsList)
                    {
                        traverse(item);
                    }

                    if (updateDepth && bankReconciliationPeriodsTraversed.Any())
                    {
                        // Writes Depth back on an unawaited task with its own write scope. Each
                        // flattened period's Depth is copied onto the stored entity with the same
                        // Id, skipping nulls and missing rows, and one SaveChangesAsync writes
                        // them all. The list is returned before this save completes.
                        Task.Run(
                            async () =>
                            {
                                using (var dbContextScope = _dbContextScopeFactory.Create())
                                {
                                    //Save Updated Depth
                                    (bankReconciliationPeriodsTraversed).ForEach(item =>
                                    {
                                        if (item != null)
                                        {
                                            var bankReconciliationDocument = _bankReconciliationPeriodRepository.Get(item.Id, serviceHeader);
                                            if (bankReconciliationDocument != null)
                                            {
                                                bankReconciliationDocument.Depth = item.Depth;
                                            }
                                        }

                                        return;
                                    });

                                    await dbContextScope.SaveChangesAsync(serviceHeader);
                                }
                            });
                    }
                }
                else
                {
                    // Without traversal, the base list is returned as loaded, with Children still
                    // attached and Depth as projected.
                    bankReconciliationPeriodsTraversed = bankReconciliationPeriodsList;
                }

                return bankReconciliationPeriodsTraversed;
            }
            return null;
        }

        /// <summary>
        /// Returns one page of periods matching DefaultSpec, with ItemsCount as the total number of
        /// matches, or null when the repository returns no page info. pageIndex and pageSize are
        /// passed through without checks.
        /// </summary>
        public PageCollectionInfo<BankReconciliationPeriodDTO> FindBankReconciliationPeriods(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BankReconciliationPeriod> BankReconciliationPeriodDefaultSpec = BankReconciliationPeriodSpecifications.DefaultSpec();

                List<string> navigationProperties = new List<string>()
                {
                    "SequentialId"
                };

                PageCollectionInfo<BankReconciliationPeriod> pageCollection = _bankReconciliationPeriodRepository.AllMatchingPaged(
                    BankReconciliationPeriodDefaultSpec,
                    pageIndex,
                    pageSize,
                    navigationProperties,
                    true,
                    serviceHeader);

                if (pageCollection != null)
                {
                    var pagedCollection = pageCollection.PageCollection.ProjectedAsCollection<BankReconciliationPeriodDTO>();
                    int itemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<BankReconciliationPeriodDTO>()
                    {
                        PageCollection = pagedCollection,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Same paging as the previous overload, but BankReconciliationPeriodFullText picks the set
        /// from the status, date range and text.
        /// </summary>
        public PageCollectionInfo<BankReconciliationPeriodDTO> FindBankReconciliationPeriods(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BankReconciliationPeriod> BankReconciliationPeriodSpec = BankReconciliationPeriodSpecifications.BankReconciliationPeriodFullText(status, startDate, endDate, text);

                List<string> navigationProperties = new List<string>()
                {
                    "SequentialId"
                };

                PageCollectionInfo<BankReconciliationPeriod> pageCollection = _bankReconciliationPeriodRepository.AllMatchingPaged(
                    BankReconciliationPeriodSpec,
                    pageIndex,
                    pageSize,
                    navigationProperties,
                    true,
                    serviceHeader);

                if (pageCollection != null)
                {
                    var pagedCollection = pageCollection.PageCollection.ProjectedAsCollection<BankReconciliationPeriodDTO>();
                    int itemsCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<BankReconciliationPeriodDTO>()
                    {
                        PageCollection = pagedCollection,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Returns null at once for Guid.Empty without touching the database, and null when no
        /// period has that Id. Several methods here rely on this null to skip work, such as seeding
        /// from a parent or adding an entry.
        /// </summary>
        public BankReconciliationPeriodDTO FindBankReconciliationPeriod(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader)
        {
            if (bankReconciliationPeriodId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var bankReconciliationPeriod = _bankReconciliationPeriodRepository.Get(bankReconciliationPeriodId, serviceHeader);
                    if (bankReconciliationPeriod != null)
                    {
                        return bankReconciliationPeriod.ProjectedAs<BankReconciliationPeriodDTO>();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null, never an empty list, when no entries match, so callers test for both null
        /// and Any. Used to carry open entries into a child period.
        /// </summary>
        public List<BankReconciliationEntryDTO> FindUnreconciledBankReconciliationEntries(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BankReconciliationEntry> unreconciledBankReconciliationEntrySpec = BankReconciliationEntrySpecifications.UnreconciledBankReconciliationEntryWithBankReconciliationPeriodId(bankReconciliationPeriodId);
                var unreconciledBankReconciliationEntries = _bankReconciliationEntryRepository.AllMatching(unreconciledBankReconciliationEntrySpec, serviceHeader);

                if (unreconciledBankReconciliationEntries != null && unreconciledBankReconciliationEntries.Any())
                {
                    return unreconciledBankReconciliationEntries.ProjectedAsCollection<BankReconciliationEntryDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Builds a page of a period's entries together with its balances. Ledger totals come from
        /// the journal service over the period's chart account and dates, filtered by text. The
        /// page itself comes from the full-text spec, and the reconciled total and count come from
        /// separate queries. Returns null if the period, the ledger result or the page is missing.
        /// </summary>
        public PageCollectionInfo<BankReconciliationEntryDTO> FindBankReconciliationEntries(Guid bankReconciliationPeriodId, string text, int journalEntryFilter, int pageIndex, int pageSize, bool tallyDebitsCredits, ServiceHeader serviceHeader)
        {
            var bankReconciliationPeriodDTO = FindBankReconciliationPeriod(bankReconciliationPeriodId, serviceHeader);
            if (bankReconciliationPeriodDTO != null)
            {
                //Select Journal Entries with reference to bankReconciliationPeriodDTO.ChartOfAccountId filtered within the bankReconciliationPeriodDTO.DurationStartDate - bankReconciliationPeriodDTO.DurationEndDate
                var generalLedgerTransactions = _journalEntryAppService.FindGeneralLedgerTransactionsByChartOfAccountIdAndDateRange(
                    bankReconciliationPeriodDTO.ChartOfAccountId,
                    bankReconciliationPeriodDTO.DurationStartDate,
                    bankReconciliationPeriodDTO.DurationEndDate,
                    text,
                    (int)GeneralLedgerTransactionFilter.DisplayAll, // (i.e., DISPLAY_ALL)
                    (int)GeneralLedgerTransactionStatus.ForBankReconciliation,
                    tallyDebitsCredits,
                    serviceHeader);

                if (generalLedgerTransactions != null)
                {
                    // Unreconciled balance is the bank balance minus the sum of two magnitudes:
                    // the ledger's carried-forward balance and the net of open discrepancies.
                    // Example: a balance of 10,000, a carried-forward balance of -7,500, and open
                    // discrepancies of a 200 charge and a 50 interest netting to 150 give 10,000 -
                    // (7,500 + 150) = 2,350.
                    var unreconciledDiscrepancyBalance = ComputeUnreconciledDiscrepancyBalance(bankReconciliationPeriodId, serviceHeader);

                    var unreconciledBalance = bankReconciliationPeriodDTO.BankAccountBalance - (Math.Abs(generalLedgerTransactions.BalanceCarriedForward) + unreconciledDiscrepancyBalance);

                    using (_dbContextScopeFactory.CreateReadOnly())
                    {
                        ISpecification<BankReconciliationEntry> bankReconciliationEntrySpec = BankReconciliationEntrySpecifications.BankReconciliationEntryFullText(
                            bankReconciliationPeriodDTO.Id,
                            text,
                            journalEntryFilter);

                        List<string> navigationProperties = new List<string>()
                        {
                            "SequentialId"
                        };

                        PageCollectionInfo<BankReconciliationEntry> pageCollection = _bankReconciliationEntryRepository.AllMatchingPaged(
                              bankReconciliationEntrySpec,
                              pageIndex,
                              pageSize,
                              navigationProperties,
                              true,
                              serviceHeader);

                        if (pageCollection != null)
                        {
                            var pagedCollection = pageCollection.PageCollection.ProjectedAsCollection<BankReconciliationEntryDTO>();
                            int itemsCount = pageCollection.ItemsCount;

                            // Covers the whole period, regardless of text and journalEntryFilter.
                            decimal ReconciledBalance = _sqlCommandAppService.FindBankReconciliationEntriesTotal(bankReconciliationPeriodDTO.Id, serviceHeader);

                            // StatusEntries is this count over itemsCount, so 12 reconciled out of
                            // 40 matches gives "12/40". The numerator ignores text and
                            // journalEntryFilter, while the denominator follows them.
                            int reconciledItemsCount = _bankReconciliationEntryRepository.AllMatchingCount(
                                BankReconciliationEntrySpecifications.ReconciledBankReconciliationEntryWithBankReconciliationPeriodId(bankReconciliationPeriodDTO.Id),
                                serviceHeader);

                            return new PageCollectionInfo<BankReconciliationEntryDTO>()
                            {
                                PageCollection = pagedCollection,
                                ItemsCount = itemsCount,
                                BalanceBroughtFoward = generalLedgerTransactions.BalanceBroughtFoward,
                                BalanceCarriedForward = generalLedgerTransactions.BalanceCarriedForward,
                                TotalCredits = generalLedgerTransactions.TotalCredits,
                                TotalDebits = generalLedgerTransactions.TotalDebits,
                                ReconciledBalance = ReconciledBalance,
                                UnreconciledBalance = unreconciledBalance,
                                UnreconciledDiscrepancyBalance = unreconciledDiscrepancyBalance,
                                StatusEntries = string.Format("{0}/{1}", reconciledItemsCount, itemsCount)
                            };
                        }

                        return null;
                    }
                }

                return null;
            }

            return null;
        }

        /// <summary>
        /// Returns every discrepancy of the period whatever its status, or null when there are
        /// none.
        /// </summary>
        public List<BankReconciliationDiscrepancyDTO> FindBankReconciliationDiscrepancies(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BankReconciliationDiscrepancy> bankReconciliationDiscrepancySpec = BankReconciliationDiscrepancySpecifications.BankReconciliationDiscrepancyWithBankReconciliationPeriodId(bankReconciliationPeriodId);
                var bankReconciliationDiscrepancies = _bankReconciliationDiscrepancyRepository.AllMatching(bankReconciliationDiscrepancySpec, serviceHeader);

                if (bankReconciliationDiscrepancies != null && bankReconciliationDiscrepancies.Any())
                {
                    return bankReconciliationDiscrepancies.ProjectedAsCollection<BankReconciliationDiscrepancyDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Same query narrowed by the unreconciled spec. It feeds both the carry-forward into child
        /// periods and ComputeUnreconciledDiscrepancyBalance.
        /// </summary>
        public List<BankReconciliationDiscrepancyDTO> FindUnreconciledBankReconciliationDiscrepancies(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BankReconciliationDiscrepancy> bankReconciliationDiscrepancySpec = BankReconciliationDiscrepancySpecifications.UnreconciledBankReconciliationDiscrepancyWithBankReconciliationPeriodId(bankReconciliationPeriodId);
                var bankReconciliationDiscrepancies = _bankReconciliationDiscrepancyRepository.AllMatching(bankReconciliationDiscrepancySpec, serviceHeader);

                if (bankReconciliationDiscrepancies != null && bankReconciliationDiscrepancies.Any())
                {
                    return bankReconciliationDiscrepancies.ProjectedAsCollection<BankReconciliationDiscrepancyDTO>();
                }
                return null;
            }
        }

        #endregion IBankReconciliationPeriodAppService Members
        #region Utility
        /// <summary>
        /// Nets the period's open discrepancies: charges count negative, interest positive and any
        /// other adjustment type adds 0, and the absolute value is returned. A 300 charge with a
        /// 100 interest gives -300 + 100 = -200, returned as 200. A 100 charge with a 300 interest
        /// also gives 200, so the sign of the net is lost. No open discrepancies gives 0.
        /// </summary>
        private decimal ComputeUnreconciledDiscrepancyBalance(Guid bankReconciliationPeriodId, ServiceHeader serviceHeader)
        {
            decimal unreconciledDiscrepancyBalance = 0.0m;
            var unreconciledDiscrepancies = FindUnreconciledBankReconciliationDiscrepancies(bankReconciliationPeriodId, serviceHeader);
            if (unreconciledDiscrepancies != null && unreconciledDiscrepancies.Any())
            {
                foreach (var unreconciledDiscrepancy in unreconciledDiscrepancies)
                {
                    decimal balance = 0.0m;
                    switch ((BankReconciliationAdjustmentType)unreconciledDiscrepancy.AdjustmentType)
                    {
                        case BankReconciliationAdjustmentType.Charge: //Acting as Credit-Memo: Debit  Bank Account with charge incurred
                            balance = unreconciledDiscrepancy.Amount * decimal.MinusOne;

                            break;
                        case BankReconciliationAdjustmentType.Interest://Acting as Debit-Memo: Credit Bank Account with interest earned
                            balance = unreconciledDiscrepancy.Amount;

                            break;
                    }

                    unreconciledDiscrepancyBalance += balance;
                }
            }
            return Math.Abs(unreconciledDiscrepancyBalance);
        }

        #endregion
    }
}
