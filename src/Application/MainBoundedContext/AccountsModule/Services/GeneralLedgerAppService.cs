/*
 * Manages general ledger batches and their entries. A batch moves from Pending to Verified,
 * Deferred or Rejected through AuditGeneralLedger, and from Verified or Deferred to Authorized,
 * Deferred or Rejected through AuthorizeGeneralLedger. Batches are created, edited and audited
 * through repositories inside database context scopes. A batch's entry list is replaced as a
 * whole: the old rows are deleted and new ones bulk-inserted, either from caller DTOs or from an
 * 18-column CSV import that resolves branches, chart accounts and customer accounts. Authorizing
 * with Post needs the entries to sum exactly to the batch total, and then hands entry ids to the
 * broker service. PostGeneralLedgerEntry moves one entry from Pending to Posted, builds a balanced
 * journal and bulk-saves it, and marks the entry Exception if saving fails;
 * UnPostGeneralLedgerEntry returns such an entry to Pending and queues it again.
 */
using System;
using Application.Seedwork;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using Domain.MainBoundedContext.AccountsModule.Aggregates.GeneralLedgerAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.GeneralLedgerEntryAgg;
using Valrezo.EntityFramework.Interfaces;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Kent.Boogaart.KBCsv;
using Application.MainBoundedContext.AdministrationModule.Services;
using LazyCache;

// ReSharper disable once CheckNamespace
namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// Provides a wrapper implementation for <see cref="GeneralLedger"/>, <see cref="GeneralLedgerEntry"/> and related data-access-aggregates services
    /// </summary>
    public class GeneralLedgerAppService : IGeneralLedgerAppService
    {
        /// <summary>
        /// Every public operation opens its own scope from this factory. Create is used where
        /// changes must be committed with SaveChanges. CreateReadOnly is used for lookups, and also
        /// wraps the raw delete and bulk insert in UpdateGeneralLedgerEntries.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<GeneralLedger> _generalLedgerRepository;
        private readonly IRepository<GeneralLedgerEntry> _generalLedgerEntryRepository;
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly ILoanProductAppService _loanProductAppService;
        private readonly IInvestmentProductAppService _investmentProductAppService;
        private readonly ISavingsProductAppService _savingsProductAppService;
        private readonly IChartOfAccountAppService _chartOfAccountAppService;
        private readonly IBranchAppService _branchAppService;
        /// <summary>
        /// Used for work outside the repositories: summing a batch's entry amounts for balance
        /// checks, bulk-inserting entry rows, and finding customer accounts by target product and
        /// payroll number or by id.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Receives entry ids in PostingModeDML, both after a batch is authorized with Post and
        /// after an entry in Exception is put back to Pending.
        /// </summary>
        private readonly IBrokerService _brokerService;
        /// <summary>
        /// Holds GeneralLedgerDTO results keyed by application domain, type name and ledger id, so
        /// that posting many entries of one batch does not re-read the batch header each time.
        /// </summary>
        private readonly IAppCache _appCache;
        /// <summary>
        /// Supplies the FileUploadDirectory that bounds which CSV files ParseGeneralLedgerImport
        /// will open.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="dbContextScopeFactory"></param>
        /// <param name="generalLedgerRepository"></param>
        /// <param name="generalLedgerEntryRepository"></param>
        /// <param name="journalEntryPostingService"></param>
        /// <param name="customerAccountAppService"></param>
        /// <param name="loanProductAppService"></param>
        /// <param name="investmentProductAppService"></param>
        /// <param name="savingsProductAppService"></param>
        /// <param name="chartOfAccountAppService"></param>
        /// <param name="branchAppService"></param>
        /// <param name="sqlCommandAppService"></param>
        /// <param name="brokerService"></param>
        /// <param name="appCache"></param>
        /// <param name="serviceBrokerConfigOptions"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public GeneralLedgerAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<GeneralLedger> generalLedgerRepository, IRepository<GeneralLedgerEntry> generalLedgerEntryRepository, IJournalEntryPostingService journalEntryPostingService, ICustomerAccountAppService customerAccountAppService, ILoanProductAppService loanProductAppService, IInvestmentProductAppService investmentProductAppService, ISavingsProductAppService savingsProductAppService, IChartOfAccountAppService chartOfAccountAppService, IBranchAppService branchAppService, ISqlCommandAppService sqlCommandAppService, IBrokerService brokerService, IAppCache appCache, IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            // Each dependency is checked in parameter order, and the first null one raises
            // ArgumentNullException with that parameter's name. Fields are only assigned after
            // every check has passed, so a half-built service is never left behind.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (generalLedgerRepository == null) throw new ArgumentNullException("generalLedgerRepository");
            if (generalLedgerEntryRepository == null) throw new ArgumentNullException("generalLedgerEntryRepository");
            if (journalEntryPostingService == null) throw new ArgumentNullException("journalEntryPostingService");
            if (customerAccountAppService == null) throw new ArgumentNullException("customerAccountAppService");
            if (loanProductAppService == null) throw new ArgumentNullException("loanProductAppService");
            if (investmentProductAppService == null) throw new ArgumentNullException("investmentProductAppService");
            if (savingsProductAppService == null) throw new ArgumentNullException("savingsProductAppService");
            if (chartOfAccountAppService == null) throw new ArgumentNullException("chartOfAccountAppService");
            if (branchAppService == null) throw new ArgumentNullException("branchAppService");
            if (sqlCommandAppService == null) throw new ArgumentNullException("sqlCommandAppService");
            if (brokerService == null) throw new ArgumentNullException("brokerService");
            if (appCache == null) throw new ArgumentNullException("appCache");
            if (serviceBrokerConfigOptions == null) throw new ArgumentNullException("serviceBrokerConfigOptions");
            _dbContextScopeFactory = dbContextScopeFactory;
            _generalLedgerRepository = generalLedgerRepository;
            _generalLedgerEntryRepository = generalLedgerEntryRepository;
            _journalEntryPostingService = journalEntryPostingService;
            _customerAccountAppService = customerAccountAppService;
            _loanProductAppService = loanProductAppService;
            _investmentProductAppService = investmentProductAppService;
            _savingsProductAppService = savingsProductAppService;
            _chartOfAccountAppService = chartOfAccountAppService;
            _branchAppService = branchAppService;
            _sqlCommandAppService = sqlCommandAppService;
            _brokerService = brokerService;
            _appCache = appCache;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        /// <summary>
        /// Adds the supplied <paramref name="generalLedgerDTO"/> to the underlying store
        /// </summary>
        /// <param name="generalLedgerDTO"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns>Returns the new <see cref="GeneralLedgerDTO"/> added</returns>
        public GeneralLedgerDTO AddNewGeneralLedger(GeneralLedgerDTO generalLedgerDTO, ServiceHeader serviceHeader)
        {
            GeneralLedgerDTO returnValue;
            if (generalLedgerDTO != null)
            {
                // Returns null for a null DTO without opening a scope. Otherwise the header is
                // built by the factory from branch, posting period, total value and remarks; every
                // other DTO field is ignored here.
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    //---Process the Header Data...//
                    var generalLedger = GeneralLedgerFactory.CreateGeneralLedger(generalLedgerDTO.BranchId, generalLedgerDTO.PostingPeriodId, generalLedgerDTO.TotalValue, generalLedgerDTO.Remarks);
                    // The next ledger number is one more than the largest existing LedgerNumber in
                    // the table named by TablePrefix plus the pluralized entity name. ISNULL makes
                    // an empty table yield 0 + 1 = 1. If numbers 1 to 41 exist, the new batch gets
                    // 42.
                    generalLedger.LedgerNumber = _generalLedgerRepository.DatabaseSqlQuery<int>(String.Format("SELECT ISNULL(MAX(LedgerNumber),0) + 1 AS Expr1 FROM {0}{1}", DefaultSettings.Instance.TablePrefix, _generalLedgerRepository.Pluralize())
                                                                                             , serviceHeader).FirstOrDefault();
                    // New batches always start as Pending whatever the DTO says. Only Pending or
                    // Deferred batches can later be audited or have their entries replaced.
                    generalLedger.Status = (byte)GeneralLedgerStatus.Pending;
                    //Add the GeneralLedger...//
                    _generalLedgerRepository.Add(generalLedger, serviceHeader);
                    // The projection is taken after SaveChanges, so the returned DTO carries the
                    // values that were just committed, including the Id that the entries overload
                    // passes on.
                    dbContextScope.SaveChanges(serviceHeader);
                    returnValue = generalLedger.ProjectedAs<GeneralLedgerDTO>();
                }
            }
            else
            {
                return null;
            }
            return returnValue;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerDTO"></param>
        /// <param name="generalLedgerEntryDTOs"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public bool AddNewGeneralLedger(GeneralLedgerDTO generalLedgerDTO, List<GeneralLedgerEntryDTO> generalLedgerEntryDTOs, ServiceHeader serviceHeader)
        {
            // Creates the header first through the single-argument overload, which returns null
            // for a null DTO and so stops any further work.
            generalLedgerDTO = AddNewGeneralLedger(generalLedgerDTO, serviceHeader);
            if (generalLedgerDTO != null && generalLedgerEntryDTOs != null && generalLedgerEntryDTOs.Any())
            {
                // Entries are written only when the list is non-empty, through the same
                // delete-then-bulk-insert path used to edit a batch. A new Pending batch always
                // passes that method's status check.
                UpdateGeneralLedgerEntries(generalLedgerDTO.Id, generalLedgerEntryDTOs, serviceHeader);
            }
            // The result reports only whether the header was created. A failed or skipped entry
            // insert still yields true.
            return generalLedgerDTO != null;
        }
        /// <summary>
        /// Updates the supplied <paramref name="generalLedgerDTO"/> in the underlying store
        /// </summary>
        /// <param name="generalLedgerDTO"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public bool UpdateGeneralLedger(GeneralLedgerDTO generalLedgerDTO, ServiceHeader serviceHeader)
        {
            var returnValue = false;
            // A null DTO or an empty Id gives false without touching the store.
            if (generalLedgerDTO == null || generalLedgerDTO.Id == Guid.Empty)
            {
                return returnValue;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var currentGeneralLedger = _generalLedgerRepository.Get(generalLedgerDTO.Id, serviceHeader);
                // Authorized and Rejected batches are final and are left unchanged, with false
                // returned. A missing batch also gives false.
                if (currentGeneralLedger != null && !currentGeneralLedger.Status.In((byte)GeneralLedgerStatus.Authorized, (byte)GeneralLedgerStatus.Rejected))
                {
                    //---Process the Header Data...//
                    var updatedGeneralLedger = GeneralLedgerFactory.CreateGeneralLedger(generalLedgerDTO.BranchId, generalLedgerDTO.PostingPeriodId, generalLedgerDTO.TotalValue, generalLedgerDTO.Remarks);
                    // A fresh entity is built from the DTO and merged onto the stored one. Status
                    // is forced back to Pending, so editing a Verified or Deferred batch sends it
                    // back through audit, while the original ledger number and creation date are
                    // carried over.
                    updatedGeneralLedger.Status = (byte)GeneralLedgerStatus.Pending;
                    updatedGeneralLedger.LedgerNumber = currentGeneralLedger.LedgerNumber;
                    updatedGeneralLedger.CreatedDate = currentGeneralLedger.CreatedDate;

                    //Update the GeneralLedger...//
                    _generalLedgerRepository.Merge(currentGeneralLedger, updatedGeneralLedger, serviceHeader);
                    // SaveChanges returning zero or more rows counts as success here, including
                    // when the merge changed nothing.
                    if (dbContextScope.SaveChanges(serviceHeader) >= 0)
                    {
                        //---Validate Balance
                        var journalEntryTotal = _sqlCommandAppService.FindGeneralLedgerEntriesTotal(currentGeneralLedger.Id, serviceHeader);
                        // The result also needs the batch total to cover its entries. The total is
                        // read from currentGeneralLedger after the merge and compared with the
                        // committed entry sum. With a total of 500 and entries summing to 600, the
                        // edit is saved but false is returned; with a total of 600 and entries of
                        // 500, true is returned.
                        returnValue = (currentGeneralLedger.TotalValue >= journalEntryTotal);
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerEntryDTO"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public GeneralLedgerEntryDTO AddNewGeneralLedgerEntry(GeneralLedgerEntryDTO generalLedgerEntryDTO, ServiceHeader serviceHeader)
        {
            GeneralLedgerEntryDTO returnValue = null;
            if (generalLedgerEntryDTO != null)
            {
                // Adds a single entry without checking the parent batch's status, unlike
                // UpdateGeneralLedgerEntries, which requires Pending or Deferred.
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    //---Process the item Data...//
                    var journalDetail = GeneralLedgerEntryFactory.CreateGeneralLedgerEntry(generalLedgerEntryDTO.GeneralLedgerId, generalLedgerEntryDTO.BranchId, generalLedgerEntryDTO.ChartOfAccountId, generalLedgerEntryDTO.ContraChartOfAccountId, generalLedgerEntryDTO.CustomerAccountId, generalLedgerEntryDTO.ContraCustomerAccountId, generalLedgerEntryDTO.CostCenterId, generalLedgerEntryDTO.ContraCostCenterId, generalLedgerEntryDTO.PrimaryDescription, generalLedgerEntryDTO.SecondaryDescription, generalLedgerEntryDTO.Reference, generalLedgerEntryDTO.Amount, generalLedgerEntryDTO.ValueDate);
                    // New entries start as Pending. MarkGeneralLedgerEntryPosted accepts only that
                    // state, so an entry inserted with any other status could not be posted.
                    journalDetail.Status = (byte)GeneralLedgerEntryStatus.Pending;
                    //Add the General Ledger Entry...//
                    _generalLedgerEntryRepository.Add(journalDetail, serviceHeader);
                    dbContextScope.SaveChanges(serviceHeader);
                    returnValue = journalDetail.ProjectedAs<GeneralLedgerEntryDTO>();
                }
            }
            else
            {
                return null;
            }
            return returnValue;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerEntryDTOs"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public bool RemoveGeneralLedgerEntries(List<GeneralLedgerEntryDTO> generalLedgerEntryDTOs, ServiceHeader serviceHeader)
        {
            // A null list gives false. An empty list still opens a scope and saves, so it gives
            // true.
            if (generalLedgerEntryDTOs == null)
            {
                return false;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //Process the collection...//
                foreach (var generalLedgerEntryDTO in generalLedgerEntryDTOs)
                {
                    // DTOs with an empty Id, and ids with no stored entry, are skipped silently
                    // rather than failing the batch of removals.
                    if (generalLedgerEntryDTO.Id == Guid.Empty) continue;
                    //..first fetch the record in question
                    var journalDetail = _generalLedgerEntryRepository.Get(generalLedgerEntryDTO.Id, serviceHeader);
                    if (journalDetail != null)
                    {
                        //..then remove it from the store...//
                        _generalLedgerEntryRepository.Remove(journalDetail, serviceHeader);
                    }
                }
                // All removals are committed by one SaveChanges. The result is true even when none
                // of the ids matched a row.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerDTO"></param>
        /// <param name="generalLedgerAuthOption"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public bool AuditGeneralLedger(GeneralLedgerDTO generalLedgerDTO, int generalLedgerAuthOption, ServiceHeader serviceHeader)
        {
            // The option is checked against the GeneralLedgerAuthOption enum before it is cast, so
            // an undefined integer gives false instead of falling through the switch with nothing
            // changed.
            if (generalLedgerDTO == null || !Enum.IsDefined(typeof(GeneralLedgerAuthOption), generalLedgerAuthOption))
            {
                return false;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //---Process the Header Data...//
                var existingGeneralLedger = _generalLedgerRepository.Get(generalLedgerDTO.Id, serviceHeader);
                // Only Pending or Deferred batches can be audited. Returning here leaves the scope
                // without SaveChanges, so nothing is written.
                if (existingGeneralLedger == null || !existingGeneralLedger.Status.In((byte)GeneralLedgerStatus.Pending, (byte)GeneralLedgerStatus.Deferred))
                {
                    return false;
                }
                // Each branch records the DTO's AuditRemarks, the caller's application user name
                // and the local time. Only the resulting status differs between the branches.
                switch ((GeneralLedgerAuthOption)generalLedgerAuthOption)
                {
                    // Post at the audit stage gives Verified, not Authorized.
                    // AuthorizeGeneralLedger then accepts Verified batches.
                    case GeneralLedgerAuthOption.Post:
                        existingGeneralLedger.Status = (byte)GeneralLedgerStatus.Verified;
                        existingGeneralLedger.AuditRemarks = generalLedgerDTO.AuditRemarks;
                        existingGeneralLedger.AuditedBy = serviceHeader.ApplicationUserName;
                        existingGeneralLedger.AuditedDate = DateTime.Now;
                        break;
                    case GeneralLedgerAuthOption.Defer:
                        existingGeneralLedger.Status = (byte)GeneralLedgerStatus.Deferred;
                        existingGeneralLedger.AuditRemarks = generalLedgerDTO.AuditRemarks;
                        existingGeneralLedger.AuditedBy = serviceHeader.ApplicationUserName;
                        existingGeneralLedger.AuditedDate = DateTime.Now;
                        break;
                    case GeneralLedgerAuthOption.Reject:
                        existingGeneralLedger.Status = (byte)GeneralLedgerStatus.Rejected;
                        existingGeneralLedger.AuditRemarks = generalLedgerDTO.AuditRemarks;
                        existingGeneralLedger.AuditedBy = serviceHeader.ApplicationUserName;
                        existingGeneralLedger.AuditedDate = DateTime.Now;
                        break;
                }
                // A save that affects zero or more rows counts as success.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerDTO"></param>
        /// <param name="generalLedgerAuthOption"></param>
        /// <param name="moduleNavigationItemCode"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public bool AuthorizeGeneralLedger(GeneralLedgerDTO generalLedgerDTO, int generalLedgerAuthOption, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var returnValue = false;
            // The option must be a defined GeneralLedgerAuthOption value, as in
            // AuditGeneralLedger.
            if (generalLedgerDTO == null || !Enum.IsDefined(typeof(GeneralLedgerAuthOption), generalLedgerAuthOption))
            {
                return returnValue;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //---Process the Header Data...//
                var generalLedger = _generalLedgerRepository.Get(generalLedgerDTO.Id, serviceHeader);
                // Authorization accepts Verified batches and also Deferred ones, so a batch
                // deferred at either stage can be picked up here.
                if (generalLedger == null || !generalLedger.Status.In((byte)GeneralLedgerStatus.Verified, (byte)GeneralLedgerStatus.Deferred))
                {
                    return returnValue;
                }
                switch ((GeneralLedgerAuthOption)generalLedgerAuthOption)
                {
                    case GeneralLedgerAuthOption.Post:
                        //---Validate Balance
                        var journalEntryTotal = _sqlCommandAppService.FindGeneralLedgerEntriesTotal(generalLedger.Id, serviceHeader);
                        // Post needs an exact balance: the batch TotalValue must equal the sum
                        // returned for its entries. A total of 1000.00 against entries of 999.99
                        // fails.
                        if (generalLedger.TotalValue == journalEntryTotal)
                        {
                            generalLedger.Status = (byte)GeneralLedgerStatus.Authorized;
                            generalLedger.AuthorizationRemarks = generalLedgerDTO.AuthorizationRemarks;
                            generalLedger.AuthorizedBy = serviceHeader.ApplicationUserName;
                            generalLedger.AuthorizedDate = DateTime.Now;
                        }
                        else
                        {
                            // An unbalanced Post leaves the scope without SaveChanges, so the
                            // status stays Verified or Deferred and false is returned.
                            return returnValue;
                        }
                        break;
                    // Defer keeps or sets Deferred and records the authorization remarks, user and
                    // time. The batch can then be re-audited or re-authorized.
                    case GeneralLedgerAuthOption.Defer:
                        generalLedger.Status = (byte)GeneralLedgerStatus.Deferred;
                        generalLedger.AuthorizationRemarks = generalLedgerDTO.AuthorizationRemarks;
                        generalLedger.AuthorizedBy = serviceHeader.ApplicationUserName;
                        generalLedger.AuthorizedDate = DateTime.Now;
                        break;
                    case GeneralLedgerAuthOption.Reject:
                        generalLedger.Status = (byte)GeneralLedgerStatus.Rejected;
                        generalLedger.AuthorizationRemarks = generalLedgerDTO.AuthorizationRemarks;
                        generalLedger.AuthorizedBy = serviceHeader.ApplicationUserName;
                        generalLedger.AuthorizedDate = DateTime.Now;
                        //also, set any underlying GeneralLedgerEntry as well...//
                        var generalLedgerEntryDTOs = (FindGeneralLedgerEntriesByGeneralLedgerId(generalLedger.Id, serviceHeader));
                        if (generalLedgerEntryDTOs != null && generalLedgerEntryDTOs.Any())
                        {
                            foreach (var generalLedgerEntryDTO in generalLedgerEntryDTOs)
                            {
                                var generalLedgerEntry = _generalLedgerEntryRepository.Get(generalLedgerEntryDTO.Id, serviceHeader);
                                if (generalLedgerEntry != null)
                                {
                                    // Rejecting a batch cancels every entry found for it, whatever
                                    // the entry's status. The cancellations are committed in the
                                    // same SaveChanges as the Rejected status.
                                    generalLedgerEntry.Status = (byte)GeneralLedgerEntryStatus.Cancelled;
                                }
                            }
                        }
                        break;
                }
                // The status change is committed before any posting work is queued, so the broker
                // only ever receives entries of a batch already stored as Authorized.
                returnValue = dbContextScope.SaveChanges(serviceHeader) >= 0;
                // Only a successful Post queues work. The id query uses TOP with the last
                // configured page size, so at most that many entry ids of the batch are sent in
                // this call.
                if (returnValue && generalLedgerAuthOption == (int)GeneralLedgerAuthOption.Post)
                {
                    //Post General Ledger Entries...////
                    var itemIds = _generalLedgerEntryRepository.DatabaseSqlQuery<Guid>(String.Format(@"SELECT TOP {0} Id
                            FROM {1}{2}
                            WHERE(GeneralLedgerId = @GeneralLedgerId)", DefaultSettings.Instance.PageSizes.Last(), DefaultSettings.Instance.TablePrefix, _generalLedgerEntryRepository.Pluralize()), serviceHeader, new SqlParameter("GeneralLedgerId", generalLedgerDTO.Id));

                    // Only the Id of each entry is filled in the DTOs sent to the broker. Whatever
                    // handles them must load the rest of the entry itself.
                    if (itemIds != null)
                    {
                        var generalLedgerEntriesForPosting = itemIds.Select(s =>
                            new GeneralLedgerEntryDTO
                            {
                                Id = s
                            });
                        // The array is materialized here, so the query result is enumerated once,
                        // inside the still-open scope.
                        _brokerService.ProcessGeneralLedgerEntries(DMLCommand.PostingModeDML, serviceHeader, generalLedgerEntriesForPosting.ToArray());
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerId"></param>
        /// <param name="generalLedgerEntries"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public bool UpdateGeneralLedgerEntries(Guid generalLedgerId, List<GeneralLedgerEntryDTO> generalLedgerEntries, ServiceHeader serviceHeader)
        {
            var returnValue = false;
            if (generalLedgerEntries != null)
            {
                // Replacing entries is all-or-nothing at the batch level. A missing batch gives
                // false. A batch that is not Pending or Deferred raises InvalidOperationException
                // with the current status's description. Otherwise every existing entry of the
                // batch is deleted by raw SQL before the new list is inserted.
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var batch = _generalLedgerRepository.Get(generalLedgerId, serviceHeader);
                    if (batch != null)
                    {
                        if (!batch.Status.In((byte)GeneralLedgerStatus.Pending, (byte)GeneralLedgerStatus.Deferred))
                        {
                            throw new InvalidOperationException(string.Format("Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{0}'.", ((GeneralLedgerStatus)batch.Status).GetDescription()));
                        }
                        //---First, delete all underlying GeneralLedgerEntry items for this GeneralLedger
                        _generalLedgerEntryRepository.DatabaseExecuteSqlCommand(string.Format(@"DELETE {0}{1}
                                WHERE(GeneralLedgerId = @GeneralLedgerId)", DefaultSettings.Instance.TablePrefix, _generalLedgerEntryRepository.Pluralize())
                                , serviceHeader
                                , new SqlParameter("GeneralLedgerId", batch.Id));

                        //---Before inserting the new entries
                        if (generalLedgerEntries.Any())
                        {
                            // An empty list still runs the delete above and then returns false.
                            // Calling this with no entries therefore clears the batch and reports
                            // false.
                            var batchEntries = new List<GeneralLedgerEntry>();
                            foreach (var item in generalLedgerEntries)
                            {
                                var dirtyEntry = GeneralLedgerEntryFactory.CreateGeneralLedgerEntry(batch.Id, item.BranchId, item.ChartOfAccountId, item.ContraChartOfAccountId, item.CustomerAccountId, item.ContraCustomerAccountId, item.CostCenterId, item.ContraCostCenterId, item.PrimaryDescription, item.SecondaryDescription, item.Reference, item.Amount, item.ValueDate);
                                // Every replacement entry is forced to Pending, whatever status
                                // the DTO carried, and each one is tied to the batch's Id rather
                                // than to the DTO's GeneralLedgerId.
                                dirtyEntry.Status = (byte)GeneralLedgerEntryStatus.Pending;
                                batchEntries.Add(dirtyEntry);
                            }
                            if (batchEntries.Any())
                            {
                                //---Convert to a raw-DTO for the BulkCopy process...into GeneralLedgerEntryBulkCopyDTO
                                var bcpBatchEntries = new List<GeneralLedgerEntryBulkCopyDTO>();
                                // Entity values are copied into flat bulk-copy rows. CreatedBy
                                // comes from the service header, and Id and CreatedDate come from
                                // the factory-built entity.
                                batchEntries.ForEach(c =>
                                {
                                    var bcpEntry = new GeneralLedgerEntryBulkCopyDTO
                                    {
                                        Id = c.Id,
                                        GeneralLedgerId = c.GeneralLedgerId,
                                        BranchId = c.BranchId,
                                        ChartOfAccountId = c.ChartOfAccountId,
                                        ContraChartOfAccountId = c.ContraChartOfAccountId,
                                        CustomerAccountId = c.CustomerAccountId,
                                        ContraCustomerAccountId = c.ContraCustomerAccountId,
                                        CostCenterId = c.CostCenterId,
                                        ContraCostCenterId = c.ContraCostCenterId,
                                        PrimaryDescription = c.PrimaryDescription,
                                        SecondaryDescription = c.SecondaryDescription,
                                        Reference = c.Reference,
                                        Amount = c.Amount,
                                        ValueDate = c.ValueDate,
                                        Status = c.Status,
                                        CreatedBy = serviceHeader.ApplicationUserName,
                                        CreatedDate = c.CreatedDate
                                    };
                                    bcpBatchEntries.Add(bcpEntry);
                                });//--End...
                                // The rows go into the same table the delete targeted, TablePrefix
                                // plus the pluralized entity name. The method's result is whatever
                                // BulkInsert reports.
                                returnValue = _sqlCommandAppService.BulkInsert<GeneralLedgerEntryBulkCopyDTO>(string.Format("{0}{1}", DefaultSettings.Instance.TablePrefix, _generalLedgerEntryRepository.Pluralize()), bcpBatchEntries, serviceHeader);
                            }
                        }
                    }
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public List<GeneralLedgerDTO> FindGeneralLedgers(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var results = _generalLedgerRepository.GetAll(serviceHeader);
                // An empty table gives null, not an empty list. Callers must check for null.
                return (results != null && results.Any()) ? results.ProjectedAsCollection<GeneralLedgerDTO>() : null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public PageCollectionInfo<GeneralLedgerDTO> FindGeneralLedgers(int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The three paged finders share one pattern and differ only in their
                // specification: default, date range with full text, or status with date range and
                // full text. They pass the same SequentialId list and flag to AllMatchingPaged and
                // return null when it returns null.
                ISpecification<GeneralLedger> filterSpecification = GeneralLedgerSpecifications.DefaultSpec();
                List<string> navigationProperties = new List<string> { "SequentialId" };
                var pagedCollectionInfo = _generalLedgerRepository.AllMatchingPaged(filterSpecification, pageIndex, pageSize, navigationProperties, true, serviceHeader);
                if (pagedCollectionInfo != null)
                {
                    // Only the page's items are projected. ItemsCount is copied unchanged from the
                    // repository result.
                    var transformed = pagedCollectionInfo.PageCollection.ProjectedAsCollection<GeneralLedgerDTO>();
                    var itemsCount = pagedCollectionInfo.ItemsCount;
                    //---
                    return new PageCollectionInfo<GeneralLedgerDTO> { PageCollection = transformed, ItemsCount = itemsCount };
                }
                return null;
            }
        }

        public PageCollectionInfo<GeneralLedgerDTO> FindGeneralLedgers(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The start date, end date and search text are handed to the specification
                // unchanged; how they filter is decided there.
                ISpecification<GeneralLedger> filterSpecification = GeneralLedgerSpecifications.GeneralLedgerWithDateRangeAndFullText(startDate, endDate, text);
                List<string> navigationProperties = new List<string> { "SequentialId" };
                var pagedCollectionInfo = _generalLedgerRepository.AllMatchingPaged(filterSpecification, pageIndex, pageSize, navigationProperties, true, serviceHeader);
                if (pagedCollectionInfo != null)
                {
                    var transformed = pagedCollectionInfo.PageCollection.ProjectedAsCollection<GeneralLedgerDTO>();
                    var itemsCount = pagedCollectionInfo.ItemsCount;
                    //---
                    return new PageCollectionInfo<GeneralLedgerDTO> { PageCollection = transformed, ItemsCount = itemsCount };
                }
                return null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="status"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public PageCollectionInfo<GeneralLedgerDTO> FindGeneralLedgers(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The status is passed as an int, so values outside GeneralLedgerStatus reach the
                // specification unchecked.
                ISpecification<GeneralLedger> filterSpecification = GeneralLedgerSpecifications.GeneralLedgersWithStatus(status, startDate, endDate, text);
                List<string> navigationProperties = new List<string> { "SequentialId" };
                var pagedCollectionInfo = _generalLedgerRepository.AllMatchingPaged(filterSpecification, pageIndex, pageSize, navigationProperties, true, serviceHeader);
                if (pagedCollectionInfo != null)
                {
                    var transformed = pagedCollectionInfo.PageCollection.ProjectedAsCollection<GeneralLedgerDTO>();
                    var itemsCount = pagedCollectionInfo.ItemsCount;
                    //---
                    return new PageCollectionInfo<GeneralLedgerDTO> { PageCollection = transformed, ItemsCount = itemsCount };
                }
                return null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerId"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public GeneralLedgerDTO FindGeneralLedger(Guid generalLedgerId, ServiceHeader serviceHeader)
        {
            // An empty Guid gives null without opening a scope. A missing batch also gives null.
            if (generalLedgerId == Guid.Empty)
            {
                return null;
            }
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var generalLedger = _generalLedgerRepository.Get(generalLedgerId, serviceHeader);
                return (generalLedger != null) ? generalLedger.ProjectedAs<GeneralLedgerDTO>() : null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerId"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public GeneralLedgerDTO FindCachedGeneralLedger(Guid generalLedgerId, ServiceHeader serviceHeader)
        {
            //---e.g ServiceBroker_Domain_GeneralLedger_xxxxxxxxx-1234-1234-1234-xxxx
            var cacheKey = string.Format("{0}_{1}_{2}", serviceHeader.ApplicationDomainName, typeof(GeneralLedger).Name, generalLedgerId.ToString("D"));
            // GetOrAdd calls FindGeneralLedger only when the key is absent. Later calls for the
            // same domain and id may return the stored DTO instead of re-reading the batch, so
            // changes made afterwards may not be seen through this method.
            var generalLedgerCached = _appCache.GetOrAdd(cacheKey, () => FindGeneralLedger(generalLedgerId, serviceHeader));
            return generalLedgerCached;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerEntryId"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public GeneralLedgerEntryDTO FindGeneralLedgerEntry(Guid generalLedgerEntryId, ServiceHeader serviceHeader)
        {
            // Mirrors FindGeneralLedger: an empty id or a missing entry gives null.
            if (generalLedgerEntryId == Guid.Empty)
            {
                return null;
            }
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var journalDetail = _generalLedgerEntryRepository.Get(generalLedgerEntryId, serviceHeader);
                return (journalDetail != null) ? journalDetail.ProjectedAs<GeneralLedgerEntryDTO>() : null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerId"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public List<GeneralLedgerEntryDTO> FindGeneralLedgerEntriesByGeneralLedgerId(Guid generalLedgerId, ServiceHeader serviceHeader)
        {
            if (generalLedgerId == Guid.Empty)
            {
                return null;
            }
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // This overload matches entries of the batch regardless of status, and gives null
                // when there are none. The Reject branch of AuthorizeGeneralLedger relies on it to
                // find every entry to cancel.
                ISpecification<GeneralLedgerEntry> filterSpecification = GeneralLedgerEntrySpecifications.GeneralLedgerEntryWithGeneralLedgerId(generalLedgerId);
                var result = _generalLedgerEntryRepository.AllMatching(filterSpecification, serviceHeader);
                return (result != null && result.Any()) ? result.ProjectedAsCollection<GeneralLedgerEntryDTO>() : null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerId"></param>
        /// <param name="status"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public PageCollectionInfo<GeneralLedgerEntryDTO> FindGeneralLedgerEntriesByGeneralLedgerId(Guid generalLedgerId, int status, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The status-filtered specification selects the page. The totals below use the
                // unfiltered specification or the batch-wide sum.
                ISpecification<GeneralLedgerEntry> filterSpecification = GeneralLedgerEntrySpecifications.GeneralLedgerEntryWithGeneralLedgerId(generalLedgerId, status);
                List<string> navigationProperties = new List<string> { "SequentialId" };
                var pagedCollectionInfo = _generalLedgerEntryRepository.AllMatchingPaged(filterSpecification, pageIndex, pageSize, navigationProperties, true, serviceHeader);
                if (pagedCollectionInfo != null)
                {
                    var transformed = pagedCollectionInfo.PageCollection.ProjectedAsCollection<GeneralLedgerEntryDTO>();
                    var itemsCount = pagedCollectionInfo.ItemsCount;
                    // TotalItems counts every entry of the batch whatever its status, so
                    // StatusEntries shows the filtered count over the whole count, for example
                    // "12/30".
                    var totalItems = _generalLedgerEntryRepository.AllMatchingCount(GeneralLedgerEntrySpecifications.GeneralLedgerEntryWithGeneralLedgerId(generalLedgerId), serviceHeader);
                    // The batch total is read from the first projected entry, so an empty page
                    // gives a total of zero.
                    var totalValue = transformed.Count != 0 ? transformed[0].GeneralLedgerTotalValue : decimal.Zero;
                    // TotalShortage is the batch total minus the batch's entry sum. A total of
                    // 1000 with entries of 750 gives 250. With an empty page, the total is taken
                    // as zero, so the same entries give -750.
                    var totalApportioned = _sqlCommandAppService.FindGeneralLedgerEntriesTotal(generalLedgerId, serviceHeader);
                    //---
                    return new PageCollectionInfo<GeneralLedgerEntryDTO> { PageCollection = transformed, ItemsCount = itemsCount, TotalItems = totalItems, TotalApportioned = totalApportioned, TotalShortage = totalValue - totalApportioned, StatusEntries = string.Format("{0}/{1}", itemsCount, totalItems) };
                }
                return null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="daysCap"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public PageCollectionInfo<GeneralLedgerEntryDTO> FindQueableGeneralLedgerEntries(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Picks up to pageSize entries at random from those the
                // QueableGeneralLedgerEntries specification matches for daysCap. Null is returned
                // when the repository returns null.
                ISpecification<GeneralLedgerEntry> filterSpecification = GeneralLedgerEntrySpecifications.QueableGeneralLedgerEntries(daysCap);
                List<string> navigationProperties = new List<string> { "SequentialId" };
                var pagedCollectionInfo = _generalLedgerEntryRepository.AllMatchingRandom(filterSpecification, pageSize, navigationProperties, true, serviceHeader);
                if (pagedCollectionInfo != null)
                {
                    var transformed = pagedCollectionInfo.PageCollection.ProjectedAsCollection<GeneralLedgerEntryDTO>();
                    var itemsCount = pagedCollectionInfo.ItemsCount;
                    //---
                    return new PageCollectionInfo<GeneralLedgerEntryDTO> { PageCollection = transformed, ItemsCount = itemsCount };
                }
                return null;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerId"></param>
        /// <param name="fileName"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException"></exception>
        public List<BatchImportEntryWrapper> ParseGeneralLedgerImport(Guid generalLedgerId, string fileName, ServiceHeader serviceHeader)
        {
            // The upload directory is read from service broker settings for this call's header
            // before the batch is looked up.
            var rootPath = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FileUploadDirectory;
            var generalLedgerDTO = FindGeneralLedger(generalLedgerId, serviceHeader);
            // Import works only for a batch that exists and is Pending. Deferred batches are
            // accepted by UpdateGeneralLedgerEntries but not here.
            if (generalLedgerDTO != null && generalLedgerDTO.Status == (int)GeneralLedgerStatus.Pending)
            {
                // A blank upload directory or file name gives null. Nothing is read or written.
                if (!string.IsNullOrWhiteSpace(rootPath) && !string.IsNullOrWhiteSpace(fileName))
                {
                    // Both paths are made absolute and the root gets a trailing separator. The
                    // resolved file must start with that prefix, compared case-insensitively, and
                    // must exist. A name like "..\x.csv" that resolves outside the root gives
                    // null, and so does an upload directory "up" paired with a sibling "upload2".
                    var rootFullPath = Path.GetFullPath(rootPath);
                    var rootPrefix = rootFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? rootFullPath : rootFullPath + Path.DirectorySeparatorChar;
                    var path = Path.GetFullPath(Path.Combine(rootFullPath, fileName));
                    if (path.StartsWith(rootPrefix, StringComparison.OrdinalIgnoreCase) && File.Exists(path))
                    {
                        var grossValues = new List<BatchImportEntryWrapper>();
                        using (var stream = new StreamReader(path))
                        {
                            using (var csvReader = new CsvReader(stream))
                            {
                                // The first CSV line is consumed as the header and never becomes
                                // an entry.
                                csvReader.ReadHeaderRecord();

                                while (csvReader.HasMoreRecords)
                                {
                                    // Rows with zero or one value are skipped as blank lines.
                                    // Every other row must have exactly 18 values.
                                    DataRecord record = csvReader.ReadDataRecord();
                                    //---Skip empty rows...//
                                    if (record.Count > 1)
                                    {
                                        //---Item-18--//
                                        //...convert import records to strongly typed
                                        if (record.Count == 18)
                                        {
                                            // Columns 1 to 7 describe the contra side, 8 to 13 the
                                            // entry side, and 14 to 18 the shared description,
                                            // reference, amount and value date. They are kept as
                                            // raw strings here and parsed in the next pass.
                                            var gross = new BatchImportEntryWrapper
                                            {
                                                //--Contra-Entry...//
                                                Column1 = record[0],//BranchCode
                                                Column2 = record[1],//GeneralLedgerEntryType
                                                Column3 = record[2],//ContraChartOfAccountAccountCode
                                                Column4 = record[3],//ContraCustomerAccountCustomerAccountPayrollNumber
                                                Column5 = record[4],//ContraCustomerAccountCustomerAccountTypeProductCode {ProductCode}
                                                Column6 = record[5],//ContraCustomerAccountCustomerAccountTypeTargetProductCode {TargetProductId}
                                                Column7 = record[6],//ContraCustomerAccountCustomerAccountComponent {CustomerAccountComponent}
                                                //--Entry...//
                                                Column8 = record[7],//GeneralLedgerEntryType
                                                Column9 = record[8],//ChartOfAccountAccountCode
                                                //--Continue...to account for Customer-Account...//
                                                Column10 = record[9],//CustomerAccountCustomerAccountPayrollNumber
                                                Column11 = record[10],//CustomerAccountCustomerAccountTypeProductCode
                                                Column12 = record[11],//CustomerAccountCustomerAccountTypeTargetProductCode
                                                Column13 = record[12],//CustomerAccountCustomerAccountComponent
                                                //--Shared_Common...//
                                                Column14 = record[13],//PrimaryDescription
                                                Column15 = record[14],//SecondaryDescription
                                                Column16 = record[15],//Reference
                                                Column17 = record[16],//Amount
                                                Column18 = record[17],//ValueDate
                                            };
                                            grossValues.Add(gross);
                                            //---
                                        }
                                        else
                                        {
                                            // A wrongly sized row aborts the whole import while
                                            // the file is still being read, before any lookup or
                                            // write. The batch's existing entries are then left as
                                            // they were.
                                            throw new InvalidOperationException(string.Format("Sorry, but record #{0} is invalid -> found {1} value(s) against the 18 expected!", csvReader.RecordNumber, record.Count));
                                        }
                                    }
                                }//--End...While loop
                            }
                        }
                        // A file with a header but no data rows gives null, like the guard
                        // failures above.
                        if (grossValues.Any())
                        {
                            var mismatchedGeneralLedgerEntries = new List<BatchImportEntryWrapper>();
                            var matchedGeneralLedgerEntries = new List<GeneralLedgerEntryDTO>();
                            //---
                            try
                            {
                                // The counter numbers the kept rows from zero for failure remarks.
                                // It skips blank rows, so it can differ from the CSV reader's
                                // RecordNumber.
                                var count = 0;
                                grossValues.ForEach(item =>
                                    {
                                        var dirtyGeneralLedgerEntry = new GeneralLedgerEntryDTO
                                        {
                                            GeneralLedgerId = generalLedgerDTO.Id,
                                            PrimaryDescription = item.Column14,
                                            SecondaryDescription = item.Column15,
                                            Reference = item.Column16,
                                        };
                                        DateTime valueDate;
                                        // A date or amount that fails to parse is left at its
                                        // default. It is neither reported here nor blocks the row;
                                        // ValidateAll judges the result.
                                        if (item.Column18.DateTimeTryParseExact(out valueDate))
                                        {
                                            dirtyGeneralLedgerEntry.ValueDate = valueDate;
                                        }
                                        var branchCode = 0;
                                        // Column 1 is parsed as an integer branch code. An
                                        // unparsable code or an unknown branch leaves BranchId
                                        // unset.
                                        if (Int32.TryParse(item.Column1, NumberStyles.Any, CultureInfo.InvariantCulture, out branchCode))
                                        {
                                            var branch = _branchAppService.FindBranch(branchCode, serviceHeader);
                                            if (branch != null)
                                            {
                                                dirtyGeneralLedgerEntry.BranchId = branch.Id;
                                            }
                                        }
                                        //--
                                        decimal amount;
                                        if (Decimal.TryParse(item.Column17, NumberStyles.Any, CultureInfo.InvariantCulture, out amount))
                                        {
                                            dirtyGeneralLedgerEntry.Amount = amount;
                                        }
                                        //---
                                        var generalLedgerEntryType = 0;
                                        // Column 2 chooses how the contra side is resolved. Single
                                        // looks up a chart of accounts; Multi looks up a customer
                                        // account through a product. Other values leave the contra
                                        // side unset.
                                        if (Int32.TryParse(item.Column2, NumberStyles.Any, CultureInfo.InvariantCulture, out generalLedgerEntryType))
                                        {
                                            switch ((GeneralLedgerEntryType)generalLedgerEntryType)
                                            {
                                                case GeneralLedgerEntryType.Single:
                                                    var contraAccountType = 0;
                                                    // Column 3 is parsed as an integer and passed to
                                                    // FindChartOfAccounts.
                                                    if (Int32.TryParse(item.Column3, NumberStyles.Any, CultureInfo.InvariantCulture, out contraAccountType))
                                                    {
                                                        var contraChartOfAccounts = _chartOfAccountAppService.FindChartOfAccounts(contraAccountType, serviceHeader);
                                                        // The lookup must give exactly one account, and that
                                                        // account must be a PostingLeaf. Zero, several or a
                                                        // non-leaf match leaves the contra chart fields
                                                        // unset.
                                                        if (contraChartOfAccounts != null && contraChartOfAccounts.Any() && contraChartOfAccounts.Count == 1)
                                                        {
                                                            var contraChartOfAccount = contraChartOfAccounts[0];
                                                            if (contraChartOfAccount.AccountCategory == (int)ChartOfAccountCategory.PostingLeaf)
                                                            {
                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountId = contraChartOfAccount.Id;
                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountType = contraChartOfAccount.AccountType;
                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountCode = contraChartOfAccount.AccountCode;
                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountName= contraChartOfAccount.AccountName;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case GeneralLedgerEntryType.Multi:
                                                    var contraProductCode = 0;
                                                    var contraTargetProductCode = 0;
                                                    var contraAccountCodeProxy = 0;
                                                    // Multi needs columns 5, 6 and 7 all to parse as
                                                    // integers: the product code, the target product
                                                    // code and the account component. If any fails,
                                                    // nothing on the contra side is set.
                                                    if (Int32.TryParse(item.Column5, NumberStyles.Any, CultureInfo.InvariantCulture, out contraProductCode)
                                                        && Int32.TryParse(item.Column6, NumberStyles.Any, CultureInfo.InvariantCulture, out contraTargetProductCode)
                                                        && Int32.TryParse(item.Column7, NumberStyles.Any, CultureInfo.InvariantCulture, out contraAccountCodeProxy))
                                                    {
                                                        // The product code decides which product service
                                                        // resolves the target product. Each branch then
                                                        // looks for exactly one customer account on that
                                                        // product with the payroll number in column 4.
                                                        switch ((ProductCode)contraProductCode)
                                                        {
                                                            case ProductCode.Savings:
                                                                var savingsProduct = _savingsProductAppService.FindSavingsProduct(contraTargetProductCode, serviceHeader);
                                                                if (savingsProduct != null)
                                                                {
                                                                    // Savings and investment contra accounts always take
                                                                    // the product's own chart account. Loan contra
                                                                    // accounts pick a chart account by component below.
                                                                    var contraCustomerAccounts = _sqlCommandAppService.FindCustomerAccountsByTargetProductIdAndPayrollNumber(savingsProduct.Id, item.Column4, serviceHeader);
                                                                    if (contraCustomerAccounts.Any() && contraCustomerAccounts.Count == 1)
                                                                    {
                                                                        var contraCustomerAccount = contraCustomerAccounts[0];
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountId = contraCustomerAccount.Id;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountBranchCode = contraCustomerAccount.BranchCode;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeProductCode = contraCustomerAccount.CustomerAccountTypeProductCode;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeTargetProductId = contraCustomerAccount.CustomerAccountTypeTargetProductId;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeTargetProductCode = contraCustomerAccount.CustomerAccountTypeTargetProductCode;
                                                                        dirtyGeneralLedgerEntry.ContraChartOfAccountId = savingsProduct.ChartOfAccountId;
                                                                        dirtyGeneralLedgerEntry.ContraChartOfAccountAccountType = savingsProduct.ChartOfAccountAccountType;
                                                                        dirtyGeneralLedgerEntry.ContraChartOfAccountAccountCode = savingsProduct.ChartOfAccountAccountCode;
                                                                        dirtyGeneralLedgerEntry.ContraChartOfAccountAccountName= savingsProduct.ChartOfAccountAccountName;
                                                                    }
                                                                }
                                                                break;
                                                            case ProductCode.Loan:
                                                                var loanProduct = _loanProductAppService.FindLoanProduct(contraTargetProductCode, serviceHeader);
                                                                if (loanProduct != null)
                                                                {
                                                                    var contraCustomerAccounts = _sqlCommandAppService.FindCustomerAccountsByTargetProductIdAndPayrollNumber(loanProduct.Id, item.Column4, serviceHeader);
                                                                    if (contraCustomerAccounts.Any() && contraCustomerAccounts.Count == 1)
                                                                    {
                                                                        var contraCustomerAccount = contraCustomerAccounts[0];
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountId = contraCustomerAccount.Id;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountBranchCode = contraCustomerAccount.BranchCode;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeProductCode = contraCustomerAccount.CustomerAccountTypeProductCode;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeTargetProductId = contraCustomerAccount.CustomerAccountTypeTargetProductId;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeTargetProductCode = contraCustomerAccount.CustomerAccountTypeTargetProductCode;
                                                                        // For loans the component picks the chart account.
                                                                        // Principal uses the product's main account,
                                                                        // Receivable the interest receivable account,
                                                                        // ReceivedInterest the interest received account,
                                                                        // and Payable the interest charged account.
                                                                        switch ((CustomerAccountComponent)contraAccountCodeProxy)
                                                                        {
                                                                            // Other fills the customer account fields but no
                                                                            // contra chart account, so the row is left for
                                                                            // ValidateAll to judge without one.
                                                                            case CustomerAccountComponent.Other:
                                                                                //--we don't support this yet so do nothing...
                                                                                break;
                                                                            case CustomerAccountComponent.Principal:
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountId = loanProduct.ChartOfAccountId;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountType = loanProduct.ChartOfAccountAccountType;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountCode = loanProduct.ChartOfAccountAccountCode;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountName= loanProduct.ChartOfAccountAccountName;
                                                                                break;
                                                                            case CustomerAccountComponent.Receivable:
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountId = loanProduct.InterestReceivableChartOfAccountId;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountType = loanProduct.InterestReceivableChartOfAccountAccountType;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountCode = loanProduct.InterestReceivableChartOfAccountAccountCode;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountName= loanProduct.InterestReceivableChartOfAccountAccountName;
                                                                                break;
                                                                            case CustomerAccountComponent.ReceivedInterest:
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountId = loanProduct.InterestReceivedChartOfAccountId;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountType = loanProduct.InterestReceivedChartOfAccountAccountType;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountCode = loanProduct.InterestReceivedChartOfAccountAccountCode;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountName= loanProduct.InterestReceivedChartOfAccountAccountName;
                                                                                break;
                                                                            case CustomerAccountComponent.Payable:
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountId = loanProduct.InterestChargedChartOfAccountId;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountType = loanProduct.InterestChargedChartOfAccountAccountType;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountCode = loanProduct.InterestChargedChartOfAccountAccountCode;
                                                                                dirtyGeneralLedgerEntry.ContraChartOfAccountAccountName= loanProduct.InterestChargedChartOfAccountAccountName;
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            case ProductCode.Investment:
                                                                var investmentProduct = _investmentProductAppService.FindInvestmentProduct(contraTargetProductCode, serviceHeader);
                                                                if (investmentProduct != null)
                                                                {
                                                                    var contraCustomerAccounts = _sqlCommandAppService.FindCustomerAccountsByTargetProductIdAndPayrollNumber(investmentProduct.Id, item.Column4, serviceHeader);
                                                                    if (contraCustomerAccounts.Any() && contraCustomerAccounts.Count == 1)
                                                                    {
                                                                        var contraCustomerAccount = contraCustomerAccounts[0];
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountId = contraCustomerAccount.Id;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountBranchCode = contraCustomerAccount.BranchCode;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeProductCode = contraCustomerAccount.CustomerAccountTypeProductCode;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeTargetProductId = contraCustomerAccount.CustomerAccountTypeTargetProductId;
                                                                        dirtyGeneralLedgerEntry.ContraCustomerAccountCustomerAccountTypeTargetProductCode = contraCustomerAccount.CustomerAccountTypeTargetProductCode;
                                                                        dirtyGeneralLedgerEntry.ContraChartOfAccountId = investmentProduct.ChartOfAccountId;
                                                                        dirtyGeneralLedgerEntry.ContraChartOfAccountAccountType = investmentProduct.ChartOfAccountAccountType;
                                                                        dirtyGeneralLedgerEntry.ContraChartOfAccountAccountCode = investmentProduct.ChartOfAccountAccountCode;
                                                                        dirtyGeneralLedgerEntry.ContraChartOfAccountAccountName= investmentProduct.ChartOfAccountAccountName;
                                                                    }
                                                                }
                                                                break;
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                        //--Process Actual Entity-->
                                        var eAccountType = 0;
                                        // Columns 8 to 13 resolve the entry side the same way as
                                        // the contra side. Column 8 selects Single or Multi,
                                        // column 9 gives the chart lookup value, column 10 the
                                        // payroll number and columns 11 to 13 the product, target
                                        // product and component.
                                        if (Int32.TryParse(item.Column8, NumberStyles.Any, CultureInfo.InvariantCulture, out eAccountType))
                                        {
                                            switch ((GeneralLedgerEntryType)eAccountType)
                                            {
                                                case GeneralLedgerEntryType.Single:
                                                    var accountType = 0;
                                                    if (Int32.TryParse(item.Column9, NumberStyles.Any, CultureInfo.InvariantCulture, out accountType))
                                                    {
                                                        var chartOfAccounts = _chartOfAccountAppService.FindChartOfAccounts(accountType, serviceHeader);
                                                        if (chartOfAccounts != null && chartOfAccounts.Any() && chartOfAccounts.Count == 1)
                                                        {
                                                            var chartOfAccount = chartOfAccounts[0];
                                                            if (chartOfAccount.AccountCategory == (int)ChartOfAccountCategory.PostingLeaf)
                                                            {
                                                                dirtyGeneralLedgerEntry.ChartOfAccountId = chartOfAccount.Id;
                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountType = chartOfAccount.AccountType;
                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountCode = chartOfAccount.AccountCode;
                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountName = chartOfAccount.AccountName;
                                                            }
                                                        }
                                                    }
                                                    break;
                                                case GeneralLedgerEntryType.Multi:
                                                    var productCode = 0;
                                                    var targetProductCode = 0;
                                                    var accountCodeProxy = 0;
                                                    // As on the contra side, a Multi row whose product,
                                                    // target or component column fails to parse leaves
                                                    // the entry side's chart and customer fields unset.
                                                    if (Int32.TryParse(item.Column11, NumberStyles.Any, CultureInfo.InvariantCulture, out productCode)
                                                        && Int32.TryParse(item.Column12, NumberStyles.Any, CultureInfo.InvariantCulture, out targetProductCode)
                                                        && Int32.TryParse(item.Column13, NumberStyles.Any, CultureInfo.InvariantCulture, out accountCodeProxy))
                                                    {
                                                        switch ((ProductCode)productCode)
                                                        {
                                                            case ProductCode.Savings:
                                                                var savingsProduct = _savingsProductAppService.FindSavingsProduct(targetProductCode, serviceHeader);
                                                                if (savingsProduct != null)
                                                                {
                                                                    var customerAccounts = _sqlCommandAppService.FindCustomerAccountsByTargetProductIdAndPayrollNumber(savingsProduct.Id, item.Column10, serviceHeader);
                                                                    if (customerAccounts.Any() && customerAccounts.Count == 1)
                                                                    {
                                                                        var customerAccount = customerAccounts[0];
                                                                        dirtyGeneralLedgerEntry.CustomerAccountId = customerAccount.Id;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountBranchCode = customerAccount.BranchCode;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeProductCode = customerAccount.CustomerAccountTypeProductCode;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeTargetProductId = customerAccount.CustomerAccountTypeTargetProductId;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeTargetProductCode = customerAccount.CustomerAccountTypeTargetProductCode;
                                                                        dirtyGeneralLedgerEntry.ChartOfAccountId = savingsProduct.ChartOfAccountId;
                                                                        dirtyGeneralLedgerEntry.ChartOfAccountAccountType = savingsProduct.ChartOfAccountAccountType;
                                                                        dirtyGeneralLedgerEntry.ChartOfAccountAccountCode = savingsProduct.ChartOfAccountAccountCode;
                                                                        dirtyGeneralLedgerEntry.ChartOfAccountAccountName= savingsProduct.ChartOfAccountAccountName;
                                                                    }
                                                                }
                                                                break;
                                                            case ProductCode.Loan:
                                                                var loanProduct = _loanProductAppService.FindLoanProduct(targetProductCode, serviceHeader);
                                                                if (loanProduct != null)
                                                                {
                                                                    var customerAccounts = _sqlCommandAppService.FindCustomerAccountsByTargetProductIdAndPayrollNumber(loanProduct.Id, item.Column10, serviceHeader);
                                                                    if (customerAccounts.Any() && customerAccounts.Count == 1)
                                                                    {
                                                                        var customerAccount = customerAccounts[0];

                                                                        dirtyGeneralLedgerEntry.CustomerAccountId = customerAccount.Id;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountBranchCode = customerAccount.BranchCode;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeProductCode = customerAccount.CustomerAccountTypeProductCode;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeTargetProductId = customerAccount.CustomerAccountTypeTargetProductId;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeTargetProductCode = customerAccount.CustomerAccountTypeTargetProductCode;
                                                                        switch ((CustomerAccountComponent)accountCodeProxy)
                                                                        {
                                                                            case CustomerAccountComponent.Other:
                                                                                //--we don't support this yet so do nothing...
                                                                                break;
                                                                            case CustomerAccountComponent.Principal:
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountId = loanProduct.ChartOfAccountId;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountType = loanProduct.ChartOfAccountAccountType;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountCode = loanProduct.ChartOfAccountAccountCode;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountName= loanProduct.ChartOfAccountAccountName;
                                                                                break;
                                                                            case CustomerAccountComponent.Receivable:
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountId = loanProduct.InterestReceivableChartOfAccountId;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountType = loanProduct.InterestReceivableChartOfAccountAccountType;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountCode = loanProduct.InterestReceivableChartOfAccountAccountCode;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountName= loanProduct.InterestReceivableChartOfAccountAccountName;
                                                                                break;
                                                                            case CustomerAccountComponent.ReceivedInterest:
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountId = loanProduct.InterestReceivedChartOfAccountId;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountType = loanProduct.InterestReceivedChartOfAccountAccountType;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountCode = loanProduct.InterestReceivedChartOfAccountAccountCode;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountName= loanProduct.InterestReceivedChartOfAccountAccountName;
                                                                                break;
                                                                            case CustomerAccountComponent.Payable:
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountId = loanProduct.InterestChargedChartOfAccountId;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountType = loanProduct.InterestChargedChartOfAccountAccountType;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountCode = loanProduct.InterestChargedChartOfAccountAccountCode;
                                                                                dirtyGeneralLedgerEntry.ChartOfAccountAccountName= loanProduct.InterestChargedChartOfAccountAccountName;
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            case ProductCode.Investment:
                                                                var investmentProduct = _investmentProductAppService.FindInvestmentProduct(targetProductCode, serviceHeader);
                                                                if (investmentProduct != null)
                                                                {
                                                                    var customerAccounts = _sqlCommandAppService.FindCustomerAccountsByTargetProductIdAndPayrollNumber(investmentProduct.Id, item.Column10, serviceHeader);
                                                                    if (customerAccounts.Any() && customerAccounts.Count == 1)
                                                                    {
                                                                        var customerAccount = customerAccounts[0];
                                                                        dirtyGeneralLedgerEntry.CustomerAccountId = customerAccount.Id;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountBranchCode = customerAccount.BranchCode;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeProductCode = customerAccount.CustomerAccountTypeProductCode;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeTargetProductId = customerAccount.CustomerAccountTypeTargetProductId;
                                                                        dirtyGeneralLedgerEntry.CustomerAccountCustomerAccountTypeTargetProductCode = customerAccount.CustomerAccountTypeTargetProductCode;
                                                                        dirtyGeneralLedgerEntry.ChartOfAccountId = investmentProduct.ChartOfAccountId;
                                                                        dirtyGeneralLedgerEntry.ChartOfAccountAccountType = investmentProduct.ChartOfAccountAccountType;
                                                                        dirtyGeneralLedgerEntry.ChartOfAccountAccountCode = investmentProduct.ChartOfAccountAccountCode;
                                                                        dirtyGeneralLedgerEntry.ChartOfAccountAccountName= investmentProduct.ChartOfAccountAccountName;
                                                                    }
                                                                }
                                                                break;
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                        // Every row is validated whether or not its lookups
                                        // succeeded. Rows with any error are set aside with their
                                        // messages; the rest become entries for the batch.
                                        dirtyGeneralLedgerEntry.ValidateAll();//...trigger all validation rules
                                        // A failed row keeps its raw columns, and its Remarks gets
                                        // the zero-based record number and the error messages
                                        // joined by new lines. The third kept row would read
                                        // "Record #2 - ...".
                                        if (dirtyGeneralLedgerEntry.HasErrors)
                                        {
                                            //--
                                            item.Remarks = string.Format("Record #{0} - {1}.", count, string.Join(Environment.NewLine, dirtyGeneralLedgerEntry.ErrorMessages));//...since this will be used for failure capture...
                                            mismatchedGeneralLedgerEntries.Add(item);
                                        }
                                        else
                                        {
                                            matchedGeneralLedgerEntries.Add(dirtyGeneralLedgerEntry);
                                        }
                                        // The counter advances for failed and matched rows alike,
                                        // so numbering follows the row's position among kept rows.
                                        count++;
                                    });//--End..
                            }
                            finally
                            {
                                // Runs even if a lookup throws partway through, so the rows
                                // matched so far still replace the batch's entries. If every row
                                // failed, the empty list clears the batch's existing entries and
                                // the false result is not raised as an error.
                                if (!UpdateGeneralLedgerEntries(generalLedgerId, matchedGeneralLedgerEntries, serviceHeader) && matchedGeneralLedgerEntries.Any())
                                {
                                    throw new InvalidOperationException("Sorry, but the imported entries could not be saved to the batch.");
                                }
                            }
                            // The caller gets the rows that failed validation. An empty list means
                            // every row was imported.
                            return mismatchedGeneralLedgerEntries;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerEntryId"></param>
        /// <param name="moduleNavigationItemCode"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public bool PostGeneralLedgerEntry(Guid generalLedgerEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var returnValue = false;
            // The entry must move from Pending to Posted and be committed before any journal is
            // built. A second call for an entry already Posted, Exception or Cancelled gives false
            // and posts nothing.
            if (MarkGeneralLedgerEntryPosted(generalLedgerEntryId, serviceHeader))
            {
                var generalLedgerEntry = FindGeneralLedgerEntry(generalLedgerEntryId, serviceHeader);
                // The entry is re-read after marking, and posting goes on only if it is now stored
                // as Posted.
                if (generalLedgerEntry == null || (generalLedgerEntry.Status != (int)GeneralLedgerEntryStatus.Posted))
                {
                    return returnValue;
                }
                //--
                var generalLedger = FindCachedGeneralLedger(generalLedgerEntry.GeneralLedgerId, serviceHeader);
                // The batch header may come from the cache. An unknown batch leaves the entry
                // Posted with no journal and gives false.
                if (generalLedger == null)
                {
                    return returnValue;
                }
                // When the batch has an AuthorizedBy value, the posting calls that follow use that
                // user name instead of the caller's.
                serviceHeader.ApplicationUserName = generalLedger.AuthorizedBy ?? serviceHeader.ApplicationUserName;
                //--
                var bulkEntries = new List<Journal>();
                // The journal reference is the batch's padded ledger number, a hyphen, the entry
                // reference and a trailing space. A padded number "000042" and reference "INV7"
                // give "000042-INV7 ".
                var referencePrefix = string.Format("{0}-{1} ", generalLedger.PaddedLedgerNumber, generalLedgerEntry.Reference);
                // One journal is built per entry. It takes the batch's posting period, the entry's
                // branch, amount, descriptions and value date, and the GeneralLedgerEntry
                // subsystem code.
                var journal = JournalFactory.CreateJournal(null, generalLedger.PostingPeriodId, generalLedgerEntry.BranchId, null, generalLedgerEntry.Amount, generalLedgerEntry.PrimaryDescription, generalLedgerEntry.SecondaryDescription, referencePrefix, moduleNavigationItemCode
                    , (int)JournalSubSystem.GeneralLedgerEntry, generalLedgerEntry.ValueDate, serviceHeader);
                // Customer accounts count only when their id is both non-null and non-empty. When
                // both sides have one, each side's account is looked up and passed with its chart
                // account.
                if (generalLedgerEntry.CustomerAccountId != null && generalLedgerEntry.CustomerAccountId != Guid.Empty
                    && generalLedgerEntry.ContraCustomerAccountId != null && generalLedgerEntry.ContraCustomerAccountId != Guid.Empty)
                {
                    //--this is for customer <> customer
                    _journalEntryPostingService.PerformDoubleEntry(journal, generalLedgerEntry.ChartOfAccountId
                        , generalLedgerEntry.ContraChartOfAccountId
                        , _sqlCommandAppService.FindCustomerAccountById(generalLedgerEntry.CustomerAccountId.Value, serviceHeader)
                        , _sqlCommandAppService.FindCustomerAccountById(generalLedgerEntry.ContraCustomerAccountId.Value, serviceHeader)
                        , generalLedgerEntry.CostCenterId, generalLedgerEntry.ContraCostCenterId, generalLedger.Remarks);
                }
                else if (generalLedgerEntry.CustomerAccountId != null && generalLedgerEntry.CustomerAccountId != Guid.Empty
                         && (generalLedgerEntry.ContraCustomerAccountId == null || generalLedgerEntry.ContraCustomerAccountId == Guid.Empty))
                {
                    //--this is for customer <> noncustomer
                    _journalEntryPostingService.PerformDoubleEntry(journal, generalLedgerEntry.ChartOfAccountId
                        , generalLedgerEntry.ContraChartOfAccountId
                        , _sqlCommandAppService.FindCustomerAccountById(generalLedgerEntry.CustomerAccountId.Value, serviceHeader)
                        , _sqlCommandAppService.FindCustomerAccountById(generalLedgerEntry.CustomerAccountId.Value, serviceHeader)
                        , generalLedgerEntry.CostCenterId, generalLedgerEntry.ContraCostCenterId, generalLedger.Remarks);
                }
                else if ((generalLedgerEntry.CustomerAccountId == null || generalLedgerEntry.CustomerAccountId == Guid.Empty)
                         && generalLedgerEntry.ContraCustomerAccountId != null && generalLedgerEntry.ContraCustomerAccountId != Guid.Empty)
                {
                    //--this is for noncustomer <> customer
                    _journalEntryPostingService.PerformDoubleEntry(journal, generalLedgerEntry.ChartOfAccountId
                        , generalLedgerEntry.ContraChartOfAccountId
                        , _sqlCommandAppService.FindCustomerAccountById(generalLedgerEntry.ContraCustomerAccountId.Value, serviceHeader)
                        , _sqlCommandAppService.FindCustomerAccountById(generalLedgerEntry.ContraCustomerAccountId.Value, serviceHeader)
                        , generalLedgerEntry.CostCenterId, generalLedgerEntry.ContraCostCenterId, generalLedger.Remarks);
                }
                else
                {
                    //--this is for noncustomer <> noncustomer
                    _journalEntryPostingService.PerformDoubleEntry(journal, generalLedgerEntry.ChartOfAccountId, generalLedgerEntry.ContraChartOfAccountId
                        , generalLedgerEntry.CostCenterId, generalLedgerEntry.ContraCostCenterId, generalLedger.Remarks);
                }
                // The journal is saved through a list, so the BulkSave path is used even though
                // each call carries a single journal.
                bulkEntries.Add(journal);

                //Transact...//
                _journalEntryPostingService.BulkSave(serviceHeader
                    , cb =>
                        {
                            // A failed save moves the entry from Posted to Exception and stores
                            // the message. UnPostGeneralLedgerEntry can later move it back to
                            // Pending.
                            if (cb.ExceptionRaised)
                            {
                                //Set Exception Message...
                                MarkGeneralLedgerEntryExceptionRaised(generalLedgerEntryId, cb.ExceptionMessage, serviceHeader);
                            }
                            // The result comes from the callback: true only if at least one row
                            // was saved. It stays false if the callback has not set it by the time
                            // BulkSave returns.
                            returnValue = cb.RowCount > 0;
                        }, bulkEntries);
            }
            return returnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="generalLedgerEntryId"></param>
        /// <param name="serviceHeader">An object that encapsulates header-values that describes the underlying service-call</param>
        /// <returns></returns>
        public bool UnPostGeneralLedgerEntry(Guid generalLedgerEntryId, ServiceHeader serviceHeader)
        {
            var returnValue = false;
            // Only entries stored as Exception can be unposted. An empty id, a missing entry or
            // any other status gives false without queuing anything.
            if (generalLedgerEntryId == Guid.Empty)
            {
                return returnValue;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var journalDetail = _generalLedgerEntryRepository.Get(generalLedgerEntryId, serviceHeader);
                if (journalDetail != null)
                {
                    if (journalDetail.Status != (byte)GeneralLedgerEntryStatus.Exception) return returnValue;
                    journalDetail.Status = (byte)GeneralLedgerEntryStatus.Pending;
                    journalDetail.ExceptionMessage = null;
                    // Success needs at least one changed row. Moving the entry back to Pending and
                    // clearing its message is committed before the entry is queued again.
                    returnValue = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }
            if (returnValue)
            {
                // Only the id is sent, in the same posting mode that AuthorizeGeneralLedger uses,
                // so the entry goes through the same path as a newly authorized one.
                var generalLedgerEntryForUnPosting = new GeneralLedgerEntryDTO
                {
                    Id = generalLedgerEntryId,
                };
                //---
                _brokerService.ProcessGeneralLedgerEntries(DMLCommand.PostingModeDML, serviceHeader
                    , generalLedgerEntryForUnPosting);
            }
            return returnValue;
        }
        #region Internal helpers...

        /// <summary>
        /// Acts as the posting guard: only a Pending entry becomes Posted, and success needs
        /// SaveChanges to report at least one changed row. Any other status, an empty id or a
        /// missing entry gives false.
        /// </summary>
        private bool MarkGeneralLedgerEntryPosted(Guid generalLedgerEntryId, ServiceHeader serviceHeader)
        {
            var returnValue = false;
            if (generalLedgerEntryId == Guid.Empty)
            {
                return returnValue;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //<-1--get the journalEntry...
                var journalDetail = _generalLedgerEntryRepository.Get(generalLedgerEntryId, serviceHeader);
                if (journalDetail != null)
                {
                    if (journalDetail.Status != (byte)GeneralLedgerEntryStatus.Pending) return returnValue;
                    journalDetail.Status = (byte)GeneralLedgerEntryStatus.Posted;
                    //<-2--
                    returnValue = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Records a failed posting. Only an entry currently Posted is moved to Exception with the
        /// message stored. An entry in any other state, or a missing entry, is left alone and false
        /// is returned.
        /// </summary>
        private bool MarkGeneralLedgerEntryExceptionRaised(Guid generalLedgerEntryId, string exceptionMessage, ServiceHeader serviceHeader)
        {
            var returnValue = false;
            if (generalLedgerEntryId == Guid.Empty)
            {
                return returnValue;
            }
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //<-1--get the journalEntry...
                var journalDetail = _generalLedgerEntryRepository.Get(generalLedgerEntryId, serviceHeader);
                if (journalDetail != null)
                {
                    if (journalDetail.Status != (byte)GeneralLedgerEntryStatus.Posted) return returnValue;
                    journalDetail.Status = (byte)GeneralLedgerEntryStatus.Exception;
                    journalDetail.ExceptionMessage = exceptionMessage;//<<--for audit/history
                    //<-2--
                    returnValue = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }
            return returnValue;
        }
        #endregion
    }
}
