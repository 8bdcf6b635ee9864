/*
 * Records in-house cheques drawn on banker's cheque book leaves, posts their accounting entries,
 * and lists or prints them. AddNewInHouseCheques writes each leaf through the cheque-book service
 * and builds a main journal plus child tariff journals according to the funding kind. It may also
 * settle an account closure request or add loan disbursement schedule rows, then saves the cheque
 * entities in one scope. Only after that save succeeds does it bulk-save the collected journals.
 * The Find methods open read-only scopes, query the cheque repository through specifications and
 * project entities to DTOs, returning null instead of an empty result. PrintInHouseCheque prints
 * the leaf first and only then stamps the cheque record as printed.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.InHouseChequeAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork.Specification;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.AccountClosureRequestAgg;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanDisbursementScheduleAgg;
using System.Linq.Expressions;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.AdministrationModule.Services;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{

    /// <summary>
    /// Application service for in-house cheques. It holds only injected dependencies and keeps no
    /// per-call state, so concurrent calls share nothing except what those dependencies share.
    /// </summary>
    public class InHouseChequeAppService : IInHouseChequeAppService
    {
        /// <summary>
        /// Creates the unit-of-work scopes. Writes use Create and reads use CreateReadOnly, both
        /// with JoinExisting, so a call made inside an outer scope shares that scope's context.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Persists the InHouseCheque entities that AddNewInHouseCheques creates and
        /// PrintInHouseCheque updates, and serves all the Find queries.
        /// </summary>
        private readonly IRepository<InHouseCheque> _inHouseChequeRepository;
        /// <summary>
        /// Used only by the Clearance funding branch, to load the closure request that the cheque
        /// settles.
        /// </summary>
        private readonly IRepository<AccountClosureRequest> _accountClosureRequestRepository;
        /// <summary>
        /// Receives one schedule row for the cheque amount and one per tariff in the
        /// LoanDisbursement funding branch.
        /// </summary>
        private readonly IRepository<LoanDisbursementSchedule> _loanDisbursementScheduleRepository;
        /// <summary>
        /// Computes the tariff lines (amount, description, credit and debit GL accounts) charged on
        /// a cheque book for a given amount.
        /// </summary>
        private readonly Application.MainBoundedContext.AccountsModule.Services.ICommissionAppService _commissionAppService;
        /// <summary>
        /// Looks up cheque leaves and marks them written or printed; a false result from
        /// WriteChequeLeaf or PrintChequeLeaf stops the work for that cheque.
        /// </summary>
        private readonly IBankersChequeBookAppService _bankersChequeBookAppService;
        /// <summary>
        /// Supplies the cached current posting period, without which AddNewInHouseCheques posts
        /// nothing and returns false.
        /// </summary>
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        private readonly Application.MainBoundedContext.AccountsModule.Services.ICustomerAccountAppService _customerAccountAppService;
        /// <summary>
        /// Fills journals with double entries and bulk-saves them after the entity scope has been
        /// committed.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        public InHouseChequeAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<InHouseCheque> inHouseChequeRepository,
            IRepository<AccountClosureRequest> accountClosureRequestRepository,
            IRepository<LoanDisbursementSchedule> loanDisbursementScheduleRepository,
            Application.MainBoundedContext.AccountsModule.Services.ICommissionAppService commissionAppService,
            IBankersChequeBookAppService bankersChequeBookAppService,
            IPostingPeriodAppService postingPeriodAppService,
            Application.MainBoundedContext.AccountsModule.Services.ICustomerAccountAppService customerAccountAppService,
            IJournalEntryPostingService journalEntryPostingService)
        {
            // Every dependency is required; a null one makes construction fail with
            // ArgumentNullException naming that parameter, so no method has to null-check the
            // fields.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (inHouseChequeRepository == null)
                throw new ArgumentNullException("inHouseChequeRepository");

            if (accountClosureRequestRepository == null)
                throw new ArgumentNullException("accountClosureRequestRepository");

            if (loanDisbursementScheduleRepository == null)
                throw new ArgumentNullException("loanDisbursementScheduleRepository");

            if (commissionAppService == null)
                throw new ArgumentNullException("commissionAppService");

            if (bankersChequeBookAppService == null)
                throw new ArgumentNullException("bankersChequeBookAppService");

            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");

            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");

            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _inHouseChequeRepository = inHouseChequeRepository;
            _accountClosureRequestRepository = accountClosureRequestRepository;
            _loanDisbursementScheduleRepository = loanDisbursementScheduleRepository;
            _commissionAppService = commissionAppService;
            _bankersChequeBookAppService = bankersChequeBookAppService;
            _postingPeriodAppService = postingPeriodAppService;
            _customerAccountAppService = customerAccountAppService;
            _journalEntryPostingService = journalEntryPostingService;
        }

        /// <summary>
        /// Returns false for a null or empty list, a missing posting period, or when the scope save
        /// changes no rows. Otherwise the result is replaced by the bulk journal save's row-count
        /// check when its callback runs. Cheques without a usable leaf, or whose leaf cannot be
        /// written, are skipped silently while the rest of the batch continues.
        /// </summary>
        public bool AddNewInHouseCheques(List<InHouseChequeDTO> inHouseChequeDTOs, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            if (inHouseChequeDTOs != null && inHouseChequeDTOs.Any())
            {
                // Every journal in the batch is stamped with this one period id, so the check
                // happens once before any leaf is touched; returning here leaves all leaves
                // unwritten.
                var postingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);

                if (postingPeriodDTO == null)
                    return result;

                // Journals are collected across all cheques and persisted together only after the
                // entity changes commit, so a failed scope save leaves no journals behind.
                var journals = new List<Journal>();

                // One scope covers the whole batch, so cheque entities, the closure request status
                // change and the schedule rows are committed by the single SaveChanges below.
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (var inHouseChequeDTO in inHouseChequeDTOs)
                    {
                        // A null or empty leaf id means there is nothing to write, so the entry
                        // gets no journal and no InHouseCheque record.
                        if (inHouseChequeDTO.BankersChequeLeafId == null || inHouseChequeDTO.BankersChequeLeafId.Value == Guid.Empty)
                            continue;

                        var bankersChequeLeafDTO = _bankersChequeBookAppService.FindBankersChequeLeaf(inHouseChequeDTO.BankersChequeLeafId.Value, serviceHeader);
                        // The DTO's payee, amount and reference are copied onto the leaf before it
                        // is written, so the leaf and the cheque record carry the same details.
                        bankersChequeLeafDTO.Payee = inHouseChequeDTO.Payee;
                        bankersChequeLeafDTO.Amount = inHouseChequeDTO.Amount;
                        bankersChequeLeafDTO.Reference = inHouseChequeDTO.Reference;
                        // Writing the leaf gates everything for this cheque. If it fails, no
                        // journals, side effects or cheque entity are produced for it.
                        if (_bankersChequeBookAppService.WriteChequeLeaf(bankersChequeLeafDTO, serviceHeader))
                        {
                            // These three strings are shared by the main journal and every tariff
                            // journal of this cheque. For payee "ACME", reference "INV9" and
                            // padded leaf/book numbers "000012"/"0003" they read "Payee <ACME>",
                            // "Ref <INV9>" and "Leaf <000012> Book <0003>".
                            var description = string.Format("Payee <{0}>", inHouseChequeDTO.Payee);
                            var secondaryDescription = string.Format("Ref <{0}>", inHouseChequeDTO.Reference);
                            var reference = string.Format("Leaf <{0}> Book <{1}>", bankersChequeLeafDTO.PaddedLeafNumber, bankersChequeLeafDTO.PaddedBankersChequeBookSerialNumber);

                            // The stored byte Funding picks the posting rule. A value matching no
                            // listed member reaches the default case, posts nothing, but still
                            // creates the cheque record below.
                            switch ((InHouseChequeFunding)inHouseChequeDTO.Funding)
                            {
                                // Needs a customer account id even though funding is by GL
                                // account. Without one, no journal is posted, yet the cheque
                                // entity is still created after the switch.
                                case InHouseChequeFunding.DebitGLAccount:
                                    {
                                        if (inHouseChequeDTO.DebitCustomerAccountId != null
                                        && inHouseChequeDTO.DebitCustomerAccountId.Value != Guid.Empty)
                                        {
                                            var customerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(inHouseChequeDTO.DebitCustomerAccountId.Value, serviceHeader);
                                            // The main journal has no parent (first argument null)
                                            // and carries the full cheque amount; tariff journals
                                            // below point back to it through its Id.
                                            var chequeWritingJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, inHouseChequeDTO.BranchId, inHouseChequeDTO.Id, inHouseChequeDTO.Amount,
                                                description, secondaryDescription, reference, moduleNavigationItemCode,
                                                (int)ManualJournalItemSource.InHouseCheque, null, serviceHeader);

                                            // Posts against the leaf's bank linkage chart account
                                            // and the DTO's debit chart account, passed in the
                                            // same credit-then-debit order the tariff entries use.
                                            // The customer account is supplied for both sides.
                                            _journalEntryPostingService.PerformDoubleEntry(chequeWritingJournal,
                                                bankersChequeLeafDTO.BankersChequeBookBankLinkageChartOfAccountId, inHouseChequeDTO.DebitChartOfAccountId,
                                                customerAccountDTO, customerAccountDTO, null, null);

                                            journals.Add(chequeWritingJournal);

                                            // Tariffs are priced on the cheque amount for the
                                            // customer account. Each becomes a child journal; for
                                            // example, a 10,000 cheque with tariffs of 50 and 8
                                            // yields three journals: 10,000, 50 and 8.
                                            var tariffs = _commissionAppService
                                                    .ComputeTariffsByBankersChequeBook(bankersChequeLeafDTO.BankersChequeBookId, inHouseChequeDTO.Amount, customerAccountDTO, serviceHeader, true);

                                            if (tariffs != null && tariffs.Any())
                                            {
                                                tariffs.ForEach(tariff =>
                                                {
                                                    var tariffJournal = JournalFactory.CreateJournal(chequeWritingJournal.Id, postingPeriodDTO.Id, inHouseChequeDTO.BranchId, inHouseChequeDTO.Id, tariff.Amount,
                                                    tariff.Description, secondaryDescription, reference, moduleNavigationItemCode,
                                                    (int)ManualJournalItemSource.InHouseCheque, null, serviceHeader);

                                                    _journalEntryPostingService.PerformDoubleEntry(tariffJournal,
                                                                tariff.CreditGLAccountId, tariff.DebitGLAccountId,
                                                                customerAccountDTO, customerAccountDTO, null, null);
                                                    journals.Add(tariffJournal);
                                                });
                                            }
                                        }
                                        break;
                                    }
                                // Cash funding posts with no customer account. Unlike the other
                                // funded cases, tariffs are charged only when the cheque is marked
                                // Chargeable.
                                case InHouseChequeFunding.Cash:
                                    {
                                        var chequeWritingJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, inHouseChequeDTO.BranchId, inHouseChequeDTO.Id, inHouseChequeDTO.Amount,
                                                description, secondaryDescription, reference, moduleNavigationItemCode,
                                                (int)ManualJournalItemSource.InHouseCheque, null, serviceHeader);

                                        _journalEntryPostingService.PerformDoubleEntry(chequeWritingJournal,
                                            bankersChequeLeafDTO.BankersChequeBookBankLinkageChartOfAccountId, inHouseChequeDTO.DebitChartOfAccountId,
                                            null, null);

                                        journals.Add(chequeWritingJournal);

                                        if (inHouseChequeDTO.Chargeable)
                                        {
                                            // With no customer account, tariffs are priced against
                                            // the debit chart account, identified by its id, code
                                            // and name.
                                            var tariffs = _commissionAppService
                                                    .ComputeTariffsByBankersChequeBook(bankersChequeLeafDTO.BankersChequeBookId, inHouseChequeDTO.Amount,
                                                    inHouseChequeDTO.DebitChartOfAccountId,
                                                    inHouseChequeDTO.DebitChartOfAccountAccountCode,
                                                    inHouseChequeDTO.DebitChartOfAccountAccountName,
                                                    serviceHeader, true);

                                            if (tariffs != null && tariffs.Any())
                                            {
                                                tariffs.ForEach(tariff =>
                                                {
                                                    var tariffJournal = JournalFactory.CreateJournal(chequeWritingJournal.Id, postingPeriodDTO.Id, inHouseChequeDTO.BranchId, inHouseChequeDTO.Id, tariff.Amount,
                                                    tariff.Description, secondaryDescription, reference, moduleNavigationItemCode,
                                                    (int)ManualJournalItemSource.InHouseCheque, null, serviceHeader);

                                                    _journalEntryPostingService.PerformDoubleEntry(tariffJournal,
                                                                tariff.CreditGLAccountId, tariff.DebitGLAccountId,
                                                                null, null);
                                                    journals.Add(tariffJournal);
                                                });
                                            }
                                        }

                                        break;
                                    }
                                // Settles an account closure request, so both the closure request
                                // id and the customer account id must be set. Otherwise nothing is
                                // posted or settled, although the cheque is still recorded.
                                case InHouseChequeFunding.Clearance:
                                    {
                                        if (inHouseChequeDTO.DebitAccountClosureRequestId != null
                                        && inHouseChequeDTO.DebitAccountClosureRequestId.Value != Guid.Empty
                                        && inHouseChequeDTO.DebitCustomerAccountId != null
                                        && inHouseChequeDTO.DebitCustomerAccountId.Value != Guid.Empty)
                                        {
                                            var customerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(inHouseChequeDTO.DebitCustomerAccountId.Value, serviceHeader);
                                            var chequeWritingJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, inHouseChequeDTO.BranchId, inHouseChequeDTO.Id, inHouseChequeDTO.Amount,
                                                description, secondaryDescription, reference, moduleNavigationItemCode,
                                                (int)ManualJournalItemSource.InHouseCheque, null, serviceHeader);

                                            _journalEntryPostingService.PerformDoubleEntry(chequeWritingJournal,
                                                bankersChequeLeafDTO.BankersChequeBookBankLinkageChartOfAccountId, inHouseChequeDTO.DebitChartOfAccountId,
                                                customerAccountDTO, customerAccountDTO, null, null);

                                            journals.Add(chequeWritingJournal);

                                            // Tariffs are priced on the cheque amount plus the
                                            // DTO's Tariffs value; for Amount 1,000 and Tariffs 20
                                            // the commission base is 1,020.
                                            var totalCommissionableAmount = inHouseChequeDTO.Amount + inHouseChequeDTO.Tariffs;

                                            var tariffs = _commissionAppService
                                                    .ComputeTariffsByBankersChequeBook(bankersChequeLeafDTO.BankersChequeBookId, totalCommissionableAmount, customerAccountDTO, serviceHeader, true);

                                            if (tariffs != null && tariffs.Any())
                                            {
                                                tariffs.ForEach(tariff =>
                                                {
                                                    var tariffJournal = JournalFactory.CreateJournal(chequeWritingJournal.Id, postingPeriodDTO.Id, inHouseChequeDTO.BranchId, inHouseChequeDTO.Id, tariff.Amount,
                                                    tariff.Description, secondaryDescription, reference, moduleNavigationItemCode,
                                                    (int)ManualJournalItemSource.InHouseCheque, null, serviceHeader);

                                                    _journalEntryPostingService.PerformDoubleEntry(tariffJournal,
                                                                tariff.CreditGLAccountId, tariff.DebitGLAccountId,
                                                                customerAccountDTO, customerAccountDTO, null, null);
                                                    journals.Add(tariffJournal);
                                                });

                                                totalCommissionableAmount = totalCommissionableAmount - tariffs.Sum(x => x.Amount);
                                            }

                                            // Marking the loaded request Settled relies on the
                                            // entity being tracked by the open scope, so the
                                            // change is saved by the scope's SaveChanges. A
                                            // missing request is ignored without error.
                                            var accountClosureRequest = _accountClosureRequestRepository.Get(inHouseChequeDTO.DebitAccountClosureRequestId.Value, serviceHeader);

                                            if (accountClosureRequest != null)
                                            {
                                                accountClosureRequest.Status = (byte)AccountClosureRequestStatusEnum.Settled;
                                                accountClosureRequest.SettledBy = serviceHeader.ApplicationUserName;
                                                // Settlement time is taken from the server's local
                                                // clock when the batch is built, not when it is
                                                // committed.
                                                accountClosureRequest.SettledDate = DateTime.Now;
                                            }
                                        }
                                        break;
                                    }
                                // Third-party funding posts no journals, but the cheque entity is
                                // still created after the switch.
                                case InHouseChequeFunding.ThirdPartyAccount:
                                    break;
                                // Requires a loan disbursement queue id. Besides the journals it
                                // adds schedule rows against that queue: one for the cheque amount
                                // and one per tariff.
                                case InHouseChequeFunding.LoanDisbursement:
                                    {
                                        if (inHouseChequeDTO.DebitLoanDisbursementQueueId != null
                                           && inHouseChequeDTO.DebitLoanDisbursementQueueId.Value != Guid.Empty)
                                        {
                                            var chequeWritingJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, inHouseChequeDTO.BranchId, inHouseChequeDTO.Id, inHouseChequeDTO.Amount,
                                                description, secondaryDescription, reference, moduleNavigationItemCode,
                                                (int)ManualJournalItemSource.InHouseCheque, null, serviceHeader);

                                            _journalEntryPostingService.PerformDoubleEntry(chequeWritingJournal,
                                                bankersChequeLeafDTO.BankersChequeBookBankLinkageChartOfAccountId, inHouseChequeDTO.DebitChartOfAccountId,
                                                null, null);

                                            journals.Add(chequeWritingJournal);

                                            // Tariffs here are always computed and posted,
                                            // regardless of Chargeable, priced against the debit
                                            // chart account as in the cash case.
                                            var tariffs = _commissionAppService
                                                    .ComputeTariffsByBankersChequeBook(bankersChequeLeafDTO.BankersChequeBookId, inHouseChequeDTO.Amount,
                                                    inHouseChequeDTO.DebitChartOfAccountId,
                                                    inHouseChequeDTO.DebitChartOfAccountAccountCode,
                                                    inHouseChequeDTO.DebitChartOfAccountAccountName,
                                                    serviceHeader, true);

                                            if (tariffs != null && tariffs.Any())
                                            {
                                                tariffs.ForEach(tariff =>
                                                {
                                                    var tariffJournal = JournalFactory.CreateJournal(chequeWritingJournal.Id, postingPeriodDTO.Id, inHouseChequeDTO.BranchId, inHouseChequeDTO.Id, tariff.Amount,
                                                    tariff.Description, secondaryDescription, reference, moduleNavigationItemCode,
                                                    (int)ManualJournalItemSource.InHouseCheque, null, serviceHeader);

                                                    _journalEntryPostingService.PerformDoubleEntry(tariffJournal,
                                                                tariff.CreditGLAccountId, tariff.DebitGLAccountId,
                                                                null, null);
                                                    journals.Add(tariffJournal);
                                                });
                                            }

                                            // The schedule description joins the three journal
                                            // strings with slashes, e.g. "Payee <ACME>/Ref
                                            // <INV9>/Leaf <000012> Book <0003>".
                                            var loanDisbursementSchedule = LoanDisbursementScheduleFactory
                                                .CreateLoanDisbursementSchedule(inHouseChequeDTO.DebitLoanDisbursementQueueId.Value,
                                                    string.Format("{0}/{1}/{2}", description, secondaryDescription,
                                                    reference), inHouseChequeDTO.Amount, serviceHeader);
                                            _loanDisbursementScheduleRepository.Add(loanDisbursementSchedule, serviceHeader);


                                            // Reuses the same tariff list, so each tariff journal
                                            // has a matching schedule row with the same amount,
                                            // labelled by the tariff description.
                                            if (tariffs != null && tariffs.Any())
                                            {
                                                tariffs.ForEach(tariff =>
                                                {
                                                    var loanDisbursementSchedule2 = LoanDisbursementScheduleFactory
                                                        .CreateLoanDisbursementSchedule(inHouseChequeDTO.DebitLoanDisbursementQueueId.Value,
                                                            string.Format("{0}/{1}/{2}", tariff.Description, secondaryDescription,
                                                            reference), tariff.Amount, serviceHeader);
                                                    _loanDisbursementScheduleRepository.Add(loanDisbursementSchedule2, serviceHeader);
                                                });
                                            }
                                        }
                                        break;
                                    }
                                default:
                                    break;
                            }

                            // Runs for every leaf that was written, whichever funding branch ran
                            // and whether or not it posted anything. The entity takes the leaf's
                            // id from the looked-up leaf rather than from the DTO.
                            var inHouseCheque = InHouseChequeFactory
                                .CreateInHouseCheque(inHouseChequeDTO.BranchId, bankersChequeLeafDTO.Id, inHouseChequeDTO.DebitChartOfAccountId,
                                inHouseChequeDTO.DebitCustomerAccountId, inHouseChequeDTO.Funding, inHouseChequeDTO.Amount,
                                inHouseChequeDTO.Payee, inHouseChequeDTO.Reference, inHouseChequeDTO.Chargeable);
                            _inHouseChequeRepository.Add(inHouseCheque, serviceHeader);
                        }
                    }

                    // A batch whose cheques were all skipped changes no rows, so the result is
                    // false and no journals are bulk-saved.
                    result = scope.SaveChanges(serviceHeader) > 0;
                }

                if (result)
                {
                    // Journals are saved outside the entity scope in one bulk call; the callback
                    // turns the reported row count into the method's result.
                    _journalEntryPostingService.BulkSave(serviceHeader, 
                        cb => { result = cb.RowCount > 0; }, journals);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads every cheque with no filter or paging and projects all of them. Returns null
        /// instead of an empty list when none exist.
        /// </summary>
        public List<InHouseChequeDTO> FindInHouseCheques(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var inHouseCheques = _inHouseChequeRepository.GetAll(serviceHeader);

                if (inHouseCheques != null && inHouseCheques.Any())
                {
                    return inHouseCheques.ProjectedAsCollection<InHouseChequeDTO>();
                }
            }
            return null;
        }

        /// <summary>
        /// Pages through cheques matching the default specification. The page's items are projected
        /// to DTOs and the total match count is carried in ItemsCount, so callers can work out the
        /// number of pages.
        /// </summary>
        public PageCollectionInfo<InHouseChequeDTO> FindInHouseCheques(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                // The specification, the "SequentialId" include list and the true flag are passed
                // to the repository as they stand; the same call shape is repeated by each paged
                // query in this class.
                ISpecification<InHouseCheque> spec = InHouseChequeSpecifications.DefaultSpec();

                List<string> includes = new List<string>() { "SequentialId" };

                var pageCollection = _inHouseChequeRepository.AllMatchingPaged(spec, pageIndex, pageSize, includes, true, serviceHeader);
                // Null comes back only when the repository returns no page object; an empty page
                // is still wrapped and returned.
                if (pageCollection != null)
                {
                    var inHouseChequeDTOs = pageCollection.PageCollection.ProjectedAsCollection<InHouseChequeDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<InHouseChequeDTO>()
                    {
                        PageCollection = inHouseChequeDTOs,
                        ItemsCount = itemsCount
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Same paging as the unfiltered overload, but matches cheques through the full-text
        /// specification built from text.
        /// </summary>
        public PageCollectionInfo<InHouseChequeDTO> FindInHouseCheques(string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<InHouseCheque> spec = InHouseChequeSpecifications.InHouseChequeFullText(text);

                List<string> includes = new List<string>() { "SequentialId" };

                var pageCollection = _inHouseChequeRepository.AllMatchingPaged(spec, pageIndex, pageSize, includes, true, serviceHeader);
                if (pageCollection != null)
                {
                    var inHouseChequeDTOs = pageCollection.PageCollection.ProjectedAsCollection<InHouseChequeDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<InHouseChequeDTO>()
                    {
                        PageCollection = inHouseChequeDTOs,
                        ItemsCount = itemsCount
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Combines a date range with the full-text match before paging; the meaning of the bounds
        /// is decided by the specification.
        /// </summary>
        public PageCollectionInfo<InHouseChequeDTO> FindInHouseCheques(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<InHouseCheque> spec = InHouseChequeSpecifications.InHouseChequeFullText(startDate, endDate, text);

                List<string> includes = new List<string>() { "SequentialId" };

                var pageCollection = _inHouseChequeRepository.AllMatchingPaged(spec, pageIndex, pageSize, includes, true, serviceHeader);
                if (pageCollection != null)
                {
                    var inHouseChequeDTOs = pageCollection.PageCollection.ProjectedAsCollection<InHouseChequeDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<InHouseChequeDTO>()
                    {
                        PageCollection = inHouseChequeDTOs,
                        ItemsCount = itemsCount
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// An empty id short-circuits to null without opening a scope; an unknown id also yields
        /// null.
        /// </summary>
        public InHouseChequeDTO FindInHouseCheque(Guid inHouseChequeId, ServiceHeader serviceHeader)
        {
            if (inHouseChequeId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var inHouseCheque = _inHouseChequeRepository.Get(inHouseChequeId, serviceHeader);

                    if (inHouseCheque != null)
                    {
                        return inHouseCheque.ProjectedAs<InHouseChequeDTO>();
                    }
                }
            }
            return null;
        }
     
        /// <summary>
        /// Unpaged list of unprinted cheques for one branch, optionally narrowed by text. Returns
        /// null for an empty branch id or when nothing matches.
        /// </summary>
        public List<InHouseChequeDTO> FindUnPrintedInHouseChequesByBranchId(Guid branchId, string text, ServiceHeader serviceHeader)
        {
            if (branchId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    ISpecification<InHouseCheque> spec = InHouseChequeSpecifications.UnPrintedInHouseChequesWithBranchId(branchId, text);

                    var inHouseCheques = _inHouseChequeRepository.AllMatching(spec, serviceHeader);

                    if (inHouseCheques != null && inHouseCheques.Any())
                    {
                        return inHouseCheques.ProjectedAsCollection<InHouseChequeDTO>();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the unpaged overload, an empty branch id is not screened out here and goes
        /// straight into the specification.
        /// </summary>
        public PageCollectionInfo<InHouseChequeDTO> FindUnPrintedInHouseChequesByBranchId(Guid branchId, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<InHouseCheque> spec = InHouseChequeSpecifications.UnPrintedInHouseChequesWithBranchId(branchId, text);

                List<string> includes = new List<string>() { "SequentialId" };

                var pageCollection = _inHouseChequeRepository.AllMatchingPaged(spec, pageIndex, pageSize, includes, true, serviceHeader);
                if (pageCollection != null)
                {
                    var inHouseChequeDTOs = pageCollection.PageCollection.ProjectedAsCollection<InHouseChequeDTO>();
                    var itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<InHouseChequeDTO>()
                    {
                        PageCollection = inHouseChequeDTOs,
                        ItemsCount = itemsCount
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Prints the leaf through the cheque-book service first, then stamps the cheque record.
        /// False is returned for a missing DTO or leaf id, or when leaf printing fails, and in
        /// those cases the record is left untouched.
        /// </summary>
        public bool PrintInHouseCheque(InHouseChequeDTO inHouseChequeDTO, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            if (inHouseChequeDTO == null || inHouseChequeDTO.BankersChequeLeafId == null || inHouseChequeDTO.BankersChequeLeafId == Guid.Empty)
                return result;

            // The leaf's printed state is set before and independently of the scope below, so it
            // is not rolled back if saving the cheque record fails.
            var bankersChequeLeafDTO = _bankersChequeBookAppService.FindBankersChequeLeaf(inHouseChequeDTO.BankersChequeLeafId.Value, serviceHeader);
            if (_bankersChequeBookAppService.PrintChequeLeaf(bankersChequeLeafDTO, serviceHeader))
            {
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    var inHouseCheque = _inHouseChequeRepository.Get(inHouseChequeDTO.Id, serviceHeader);

                    // An unknown cheque id is not an error; the scope still saves, and the method
                    // still reports true.
                    if (inHouseCheque != null)
                    {
                        // Already printed cheques keep their first printed number, user and date;
                        // reprinting does not overwrite them.
                        if (!inHouseCheque.IsPrinted)
                        {
                            inHouseCheque.IsPrinted = true;
                            inHouseCheque.PrintedNumber = inHouseChequeDTO.PrintedNumber;
                            inHouseCheque.PrintedBy = serviceHeader.ApplicationUserName;
                            inHouseCheque.PrintedDate = DateTime.Now;
                        }
                    }

                    // SaveChanges returns a non-negative count on success, so the result is true
                    // whenever the save completes, even when nothing changed because the cheque
                    // was already printed or was not found.
                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }
            return result;
        }
    }
}
