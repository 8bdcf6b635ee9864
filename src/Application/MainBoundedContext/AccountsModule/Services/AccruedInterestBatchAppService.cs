#region Imports

using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.AccruedInterestBatchEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

#endregion

namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// This class exposes services related to <see cref="AccruedInterestBatchEntry"/> instances.
    /// </summary>
    public class AccruedInterestBatchAppService : IAccruedInterestBatchAppService
    {
        #region Instance Variables

        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<AccruedInterestBatch> _accruedInterestBatchRepository;
        private readonly IRepository<AccruedInterestBatchEntry> _accruedInterestBatchEntryRepository;
        private readonly ICustomerAccountBalanceSpoolAppService _customerAccountBalanceSpoolAppService;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        private readonly IInvestmentProductAppService _investmentProductAppService;
        private readonly ISavingsProductAppService _savingsProductAppService;
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly ISqlCommandAppService _sqlCommandAppService;
        private readonly IBrokerService _brokerService;
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;

        #endregion

        public AccruedInterestBatchAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<AccruedInterestBatch> accruedInterestBatchRepository,
            IRepository<AccruedInterestBatchEntry> accruedInterestBatchEntryRepository, ICustomerAccountBalanceSpoolAppService customerAccountBalanceSpoolAppService,
            IPostingPeriodAppService postingPeriodAppService, ILoanProductAppService loanProductAppService,
            IInvestmentProductAppService investmentProductAppService, ISavingsProductAppService savingsProductAppService, IJournalEntryPostingService journalEntryPostingService,
            ISqlCommandAppService sqlCommandAppService, ICustomerAccountAppService customerAccountAppService, IBrokerService brokerService, 
            IServiceBrokerConfigOptions serviceBrokerConfigOptions, IAppCache appCache, ILogger logger)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (accruedInterestBatchRepository == null)
                throw new ArgumentNullException("accruedInterestBatchRepository");
            if (accruedInterestBatchEntryRepository == null)
                throw new ArgumentNullException("accruedInterestBatchEntryRepository");
            if (customerAccountBalanceSpoolAppService == null)
                throw new ArgumentNullException("customerAccountBalanceSpoolAppService");
            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");
            if (loanProductAppService == null)
                throw new ArgumentNullException("loanProductAppService");
            if (investmentProductAppService == null)
                throw new ArgumentNullException("investmentProductAppService");
            if (savingsProductAppService == null)
                throw new ArgumentNullException("savingsProductAppService");
            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");
            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");
            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");
            if (brokerService == null)
                throw new ArgumentNullException("brokerService");
            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");
            if (appCache == null)
                throw new ArgumentNullException("appCache");
            if (logger == null)
                throw new ArgumentNullException("logger");

            _dbContextScopeFactory = dbContextScopeFactory;
            _accruedInterestBatchRepository = accruedInterestBatchRepository;
            _accruedInterestBatchEntryRepository = accruedInterestBatchEntryRepository;
            _customerAccountBalanceSpoolAppService = customerAccountBalanceSpoolAppService;
            _postingPeriodAppService = postingPeriodAppService;
            _investmentProductAppService = investmentProductAppService;
            _savingsProductAppService = savingsProductAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _sqlCommandAppService = sqlCommandAppService;
            _customerAccountAppService = customerAccountAppService;
            _brokerService = brokerService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _appCache = appCache;
            _logger = logger;
        }

        #region IAccruedInterestBatchAppService Members

        /// <summary>
        /// Add a new AccruedInterestBatch. 
        /// In order to be valid, the concrete type bust be one of the following: 
        /// AccruedInterestBatch.
        /// </summary>
        /// <param name="accruedInterestBatchDTO">The AccruedInterestBatch to add.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// The newly created AccruedInterestBatch instance.
        /// </returns>
        public AccruedInterestBatchDTO AddNewAccruedInterestBatch(AccruedInterestBatchDTO accruedInterestBatchDTO,
            ServiceHeader serviceHeader)
        {
            AccruedInterestBatchDTO result = null;
            if (accruedInterestBatchDTO != null)
            {
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    // construct the interestBatch            
                    var batch = AccruedInterestBatchFactory.CreateAccruedInterestBatch(
                        accruedInterestBatchDTO.BranchId, accruedInterestBatchDTO.CustomerAccountBalanceSpoolId,
                        accruedInterestBatchDTO.Month, accruedInterestBatchDTO.Reference, accruedInterestBatchDTO.Priority);

                    batch.ValueDate = accruedInterestBatchDTO.ValueDate;

                    // A new batch always starts as Pending, whatever status the DTO carries. This
                    // is required because entry computation refuses any other status.
                    batch.Status = (byte)BatchStatus.Pending;
                    batch.IgnoreNegativeYield = accruedInterestBatchDTO.IgnoreNegativeYield;

                    _accruedInterestBatchRepository.Add(batch, serviceHeader);
                    dbContextScope.SaveChanges(serviceHeader);

                    result = batch.ProjectedAs<AccruedInterestBatchDTO>();
                }

                // compute enries
                if (result != null)
                {
                    // Entries are computed on a background task that nobody awaits. The caller
                    // gets the saved batch back before any entry exists, and an exception in this
                    // task is logged, not surfaced to the caller. The batch must already be
                    // committed by this point, because UpdateAccruedInterestBatchEntries re-reads
                    // it by Id and requires Pending or Deferred.
                    Task.Run(() =>
                    {
                        var totalItems = 0;
                        var pageIndex = 0;
                        // The largest configured page size is used, which keeps the number of
                        // spool round-trips low.
                        var pageSize = DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1];
                        var spoolPage = this._customerAccountBalanceSpoolAppService.FindCustomerAccountBalanceSpoolEntries(
                            accruedInterestBatchDTO.CustomerAccountBalanceSpoolId, (int)ReportCustomerFilter.Interest, null, (int)ReportDateFilter.PostingPeriodYTDSummation, pageIndex, pageSize, serviceHeader);

                        if (spoolPage != null && spoolPage.PageCollection != null)
                        {
                            totalItems = spoolPage.ItemsCount;
                            UpdateAccruedInterestBatchEntries(result, spoolPage.PageCollection, serviceHeader);

                            if (totalItems > pageSize)
                            {
                                pageIndex++;
                                // After the first page, pages 1, 2, … are fetched while pageSize *
                                // pageIndex <= totalItems. Example: pageSize 100 and 250 items
                                // read pages 1 and 2, then stop at 300 > 250. When the count is an
                                // exact multiple, for example 200, page 2 is still requested. It
                                // is expected to come back empty, so nothing is inserted.
                                for (; pageSize * pageIndex <= totalItems; pageIndex++)
                                {
                                    spoolPage = this._customerAccountBalanceSpoolAppService.FindCustomerAccountBalanceSpoolEntries(
                                        accruedInterestBatchDTO.CustomerAccountBalanceSpoolId, (int)ReportCustomerFilter.Interest, null,
                                        (int)ReportDateFilter.PostingPeriodYTDSummation, pageIndex, pageSize, serviceHeader);
                                    if (spoolPage == null || spoolPage.PageCollection == null)
                                        break;

                                    UpdateAccruedInterestBatchEntries(result, spoolPage.PageCollection, serviceHeader);
                                }
                            }
                        }
                    }).ContinueWith(t =>
                    {
                        if (t.IsFaulted && t.Exception != null)
                            _logger.LogError(t.Exception.GetFullMessage());
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Update an AccruedInterestBatch.        
        /// </summary>
        /// <param name="accruedInterestBatchDTO">The AccruedInterestBatch to update.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// True if the instance was successfully updated, false otherwise.
        /// </returns>
        public bool UpdateAccruedInterestBatch(AccruedInterestBatchDTO accruedInterestBatchDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (accruedInterestBatchDTO == null || accruedInterestBatchDTO.Id == Guid.Empty)
                return result;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Retrieve affected accruedInterestBatch from db 
                var interestBatch = _accruedInterestBatchRepository.Get(accruedInterestBatchDTO.Id, serviceHeader);
                if (interestBatch != null)
                {
                    // Any edit sends the batch back to Pending, so it must be audited again.
                    // Entries that were already computed are not recalculated here, even when
                    // Month or IgnoreNegativeYield changes.
                    interestBatch.Status = (byte)BatchStatus.Pending; //automatically set status to Pending for batch modifications
                    interestBatch.Reference = accruedInterestBatchDTO.Reference;
                    interestBatch.Priority = (byte)accruedInterestBatchDTO.Priority;
                    interestBatch.Month = (byte)accruedInterestBatchDTO.Month;
                    interestBatch.ValueDate = accruedInterestBatchDTO.ValueDate;
                    interestBatch.IgnoreNegativeYield = accruedInterestBatchDTO.IgnoreNegativeYield;

                    result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Audit an AccruedInterestBatch.
        /// </summary>
        /// <param name="accruedInterestBatchDTO">The AccruedInterestBatch to audit.</param>
        /// <param name="batchAuthOption">Provides info whether to Approve or Decline the batch.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// True if the instance was successfully audited, false otherwise.
        /// </returns>
        public bool AuditAccruedInterestBatch(AccruedInterestBatchDTO accruedInterestBatchDTO, int batchAuthOption, ServiceHeader serviceHeader)
        {
            if (accruedInterestBatchDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption))
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var interestBatch = _accruedInterestBatchRepository.Get(accruedInterestBatchDTO.Id, serviceHeader);
                // Auditing is allowed only from Pending or Deferred. Approve moves the batch to
                // Audited, Defer to Deferred and Decline to Rejected. Each option records the
                // remarks, the user and the local time.
                if (interestBatch == null || !interestBatch.Status.In(new[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                    return false;

                switch (batchAuthOption)
                {
                    case (byte)BatchAuthOption.Approve:
                        interestBatch.Status = (byte)BatchStatus.Audited;
                        interestBatch.AuditRemarks = accruedInterestBatchDTO.AuditRemarks;
                        interestBatch.AuditedBy = serviceHeader.ApplicationUserName;
                        interestBatch.AuditedDate = DateTime.Now;
                        break;
                    case (byte)BatchAuthOption.Defer:
                        interestBatch.Status = (byte)BatchStatus.Deferred;
                        interestBatch.AuditRemarks = accruedInterestBatchDTO.AuditRemarks;
                        interestBatch.AuditedBy = serviceHeader.ApplicationUserName;
                        interestBatch.AuditedDate = DateTime.Now;
                        break;
                    case (byte)BatchAuthOption.Decline:
                        interestBatch.Status = (byte)BatchStatus.Rejected;
                        interestBatch.AuditRemarks = accruedInterestBatchDTO.AuditRemarks;
                        interestBatch.AuditedBy = serviceHeader.ApplicationUserName;
                        interestBatch.AuditedDate = DateTime.Now;
                        break;
                }

                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Authorize an AccruedInterestBatch for posting.
        /// </summary>
        /// <param name="accruedInterestBatchDTO">The AccruedInterestBatch to authorize.</param>
        /// <param name="batchAuthOption">Provides info whether to Approve or Decline the batch.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// True if the instance was successfully authorized, false otherwise.
        /// </returns>
        public bool AuthorizeAccruedInterestBatch(AccruedInterestBatchDTO accruedInterestBatchDTO, int batchAuthOption, ServiceHeader serviceHeader)
        {
            var result = false;
            if (accruedInterestBatchDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption))
                return result;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var interestBatch = _accruedInterestBatchRepository.Get(accruedInterestBatchDTO.Id, serviceHeader);
                // Authorization is allowed only from Audited or Deferred, so a batch cannot skip
                // audit unless it was deferred. Deferred is reachable from either stage, so a
                // deferred batch can be authorized directly.
                if (interestBatch == null || !interestBatch.Status.In(new[] { (byte)BatchStatus.Audited, (byte)BatchStatus.Deferred }))
                    return result;

                switch (batchAuthOption)
                {
                    case (byte)BatchAuthOption.Approve:
                        interestBatch.Status = (byte)BatchStatus.Authorized;
                        interestBatch.AuthorizationRemarks = accruedInterestBatchDTO.AuthorizationRemarks;
                        interestBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        interestBatch.AuthorizedDate = DateTime.Now;
                        break;
                    case (byte)BatchAuthOption.Decline:
                        interestBatch.Status = (byte)BatchStatus.Rejected;
                        interestBatch.AuthorizationRemarks = accruedInterestBatchDTO.AuthorizationRemarks;
                        interestBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        interestBatch.AuthorizedDate = DateTime.Now;
                        break;
                    case (byte)BatchAuthOption.Defer:
                        interestBatch.Status = (byte)BatchStatus.Deferred;
                        interestBatch.AuthorizationRemarks = accruedInterestBatchDTO.AuthorizationRemarks;
                        interestBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        interestBatch.AuthorizedDate = DateTime.Now;
                        break;
                }

                result = dbContextScope.SaveChanges(serviceHeader) >= 0;

                // On approval, entry ids are read after the status change has been saved and
                // handed to the broker for posting. Only the first N ids are queued, where N is
                // the largest configured page size. A batch with more entries than that has the
                // rest left Pending by this call.
                if (result && batchAuthOption == (byte)BatchAuthOption.Approve)
                {
                    // The table name is built from the configured prefix and the pluralized entity
                    // name. The batch id goes in as a SQL parameter.
                    var batchEntryIds = _accruedInterestBatchEntryRepository.DatabaseSqlQuery<Guid>(
                        String.Format(@"SELECT TOP {0} Id
                            FROM {1}{2}
                            WHERE(AccruedInterestBatchId = @AccruedInterestBatchId)", DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1],
                            DefaultSettings.Instance.TablePrefix, _accruedInterestBatchEntryRepository.Pluralize()), 
                            serviceHeader, new SqlParameter("AccruedInterestBatchId", accruedInterestBatchDTO.Id));

                    if (batchEntryIds != null)
                    {
                        var batchEntries = batchEntryIds.Select(l => new AccruedInterestBatchEntryDTO { Id = l, AccruedInterestBatchPriority = accruedInterestBatchDTO.Priority });
                        this._brokerService.ProcessAccruedInterestBatchEntries(DMLCommand.Post, serviceHeader, batchEntries.ToArray());
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Remove (recind) the provided list of AccruedInterestBatchEntry instances.        
        /// </summary>
        /// <param name="accruedInterestBatchEntryDTOs"></param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// True if the instances were successfully removed, false otherwise.
        /// </returns>
        public bool RemoveAccruedInterestBatchEntries(List<AccruedInterestBatchEntryDTO> accruedInterestBatchEntryDTOs, ServiceHeader serviceHeader)
        {
            if (accruedInterestBatchEntryDTOs == null)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                foreach (var accruedInterestBatchEntryDTO in accruedInterestBatchEntryDTOs)
                {
                    var id = accruedInterestBatchEntryDTO.Id;
                    if (id != Guid.Empty)
                    {
                        var interestBatchEntry = _accruedInterestBatchEntryRepository.Get(accruedInterestBatchEntryDTO.Id, serviceHeader);
                        if (interestBatchEntry != null)
                        {
                            _accruedInterestBatchEntryRepository.Remove(interestBatchEntry, serviceHeader);
                        }
                    }
                }

                // Ids that are empty or unknown are skipped without an error. The result reflects
                // only whether the save completed.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Update an AccruedInterestBatchEntry.
        /// </summary>
        /// <param name="accruedInterestBatchEntryDTO"></param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// True if the instance were successfully updated, false otherwise.
        /// </returns>
        public bool UpdateAccruedInterestBatchEntry(AccruedInterestBatchEntryDTO accruedInterestBatchEntryDTO, ServiceHeader serviceHeader)
        {
            if (accruedInterestBatchEntryDTO == null || accruedInterestBatchEntryDTO.Id == Guid.Empty)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var interestBatchEntry = _accruedInterestBatchEntryRepository.Get(accruedInterestBatchEntryDTO.Id, serviceHeader);
                // The status can only increase numerically. A lower or equal status is rejected
                // with false, which stops an entry from moving backwards through this method.
                if (interestBatchEntry != null && interestBatchEntry.Status < accruedInterestBatchEntryDTO.Status)
                {
                    interestBatchEntry.Status = (byte)accruedInterestBatchEntryDTO.Status;
                    return dbContextScope.SaveChanges(serviceHeader) >= 0;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Post an AccruedInterestBatchEntry instance.
        /// </summary>
        /// <param name="accruedInterestBatchEntryId"></param>
        /// <param name="moduleNavigationItemCode"></param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// True if the instances were successfully posted, false otherwise.
        /// </returns>
        public bool PostAccruedInterestBatchEntry(Guid accruedInterestBatchEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;
            // The entry is flipped from Pending to Posted before any journal is built, so a second
            // call for the same entry finds it no longer Pending and does nothing. This makes
            // posting at most once per entry. A failure afterwards is recorded by moving the entry
            // to Deferred, not by reverting it to Pending.
            if (this.MarkAccruedInterestBatchEntryPosted(accruedInterestBatchEntryId, serviceHeader))
            {
                // fetch target batch entry
                var interestBatchEntry = this.FindAccruedInterestBatchEntry(accruedInterestBatchEntryId, serviceHeader);
                // The entry is re-read after marking and must show Posted. Any other state stops
                // processing without building a journal.
                if (interestBatchEntry == null || interestBatchEntry.Status != (byte)BatchStatus.Posted)
                    return result;
                //

                // fetch target batch
                var interestBatch = this.FindCachedAccruedInterestBatch(interestBatchEntry.AccruedInterestBatchId, serviceHeader);
                if (interestBatch == null)
                    return result;
                //

                // get posting period of target batch
                var postingPeriod = this._postingPeriodAppService.FindPostingPeriod(interestBatch.CustomerAccountBalanceSpoolPostingPeriodId, serviceHeader);
                if (postingPeriod == null)
                    return result;
                //

                // update the service header accordingly
                serviceHeader.ApplicationUserName = interestBatch.AuthorizedBy ?? serviceHeader.ApplicationUserName;

                // construct journal details
                var batchReference = interestBatch.CustomerAccountBalanceSpoolReference ?? String.Empty;
                var journalReference = interestBatch.Reference ?? String.Empty;
                var journalStatisticDescription = interestBatch.CustomerAccountBalanceSpoolStatisticDescription + " - " + interestBatch.CustomerAccountBalanceSpoolDateFilterDescription;
                var rowDescription = interestBatch.PaddedBatchNumber + " - " + interestBatch.MonthDescription;
                // end

                var batchJournalDTOs = new List<Journal>();
                // The value date is derived from the batch month, the year in which the spool's
                // posting period ends, and the batch value date.
                var valueDate = (DateTime?)UberUtil.GetValueDate(interestBatchEntry.AccruedInterestBatchMonth, interestBatch.CustomerAccountBalanceSpoolPostingPeriodDurationEndDate.Year, interestBatchEntry.AccruedInterestBatchValueDate);
                var customerAccount = this._customerAccountAppService.FindCustomerAccountDTO(interestBatchEntry.CustomerAccountId, serviceHeader);
                // The product description is filled in so that the error message below can name
                // the product.
                this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO>() { customerAccount }, serviceHeader, true);
                if (customerAccount.CustomerAccountTypeTargetProductInterestPayableChartOfAccountId != null &&
                    customerAccount.CustomerAccountTypeTargetProductInterestExpenseChartOfAccountId != null)
                {
                    var journal = JournalFactory.CreateJournal(null, postingPeriod.Id, customerAccount.BranchId, interestBatchEntry.Id, interestBatchEntry.Yield,
                        batchReference, journalReference, journalStatisticDescription, moduleNavigationItemCode, (int)JournalSource.InterestApplied, valueDate, serviceHeader);

                    // Perform double entry - we know that, Interest is distributed only to Savings accounts of customers
                    // Since we always expect to make profit (+ve yield), we debit Interest Expense and credit Deposit
                    this._journalEntryPostingService.PerformDoubleEntry(journal, customerAccount.CustomerAccountTypeTargetProductInterestPayableChartOfAccountId.Value,
                        customerAccount.CustomerAccountTypeTargetProductInterestExpenseChartOfAccountId.Value, customerAccount, customerAccount, null, null, rowDescription);

                    batchJournalDTOs.Add(journal);
                }
                else
                {
                    // When either G/L account is missing, no journal is added and the entry is
                    // moved to Deferred with a reason. BulkSave then runs with an empty list, and
                    // the result depends on the row count it reports.
                    MarkAccruedInterestBatchEntryExceptionRaised(accruedInterestBatchEntryId, "Interest Payable and/or Interest Expense G/L account(s) not defined for " + customerAccount.CustomerAccountTypeTargetProductDescription, serviceHeader);
                }

                this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                {
                    if (cb.ExceptionRaised)
                    {
                        MarkAccruedInterestBatchEntryExceptionRaised(accruedInterestBatchEntryId, cb.ExceptionMessage, serviceHeader);
                    }

                    // The result is only true when the bulk save reports at least one row written.
                    // A raised exception also moves the entry to Deferred, so
                    // UnPostAccruedInterestBatchEntry can retry it.
                    result = cb.RowCount > 0;
                }, batchJournalDTOs);
            }

            return result;
        }

        /// <summary>
        /// UnPost an AccruedInterestBatchEntry instance.
        /// </summary>
        /// <param name="accruedInterestBatchEntryId"></param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// True if the instances were successfully marked (undone) as unposted, false otherwise.
        /// </returns>
        public bool UnPostAccruedInterestBatchEntry(Guid accruedInterestBatchEntryId, ServiceHeader serviceHeader)
        {
            var result = false;
            if (accruedInterestBatchEntryId == Guid.Empty)
                return result;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var batch = _accruedInterestBatchEntryRepository.Get(accruedInterestBatchEntryId, serviceHeader);
                if (batch != null)
                {
                    // Only entries in Deferred, which is the state an exception leaves them in,
                    // are reset to Pending. Pending is what MarkAccruedInterestBatchEntryPosted
                    // requires, and the exception message is cleared. Entries in any other state
                    // are left alone and the method returns false.
                    if (batch.Status == (byte)BatchStatus.Deferred)
                    {
                        batch.Status = (byte)BatchStatus.Pending;
                        batch.ExceptionMessage = null;
                        result = dbContextScope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }

            if (result)
            {
                // initiate processing by broker
                var interestBatchEntryDTO = new AccruedInterestBatchEntryDTO { Id = accruedInterestBatchEntryId };
                // Re-queuing happens only after the reset has been committed, so the broker always
                // sees the entry in Pending.
                this._brokerService.ProcessAccruedInterestBatchEntries(DMLCommand.Post, serviceHeader, interestBatchEntryDTO);
            }

            return result;
        }

        /// <summary>
        /// Retrieve all AccruedInterestBatch instances that match the criteria.
        /// </summary>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// List of valid <see cref="AccruedInterestBatch"/> instances.
        /// </returns>
        public List<AccruedInterestBatchDTO> FindAccruedInterestBatches(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var batches = _accruedInterestBatchRepository.GetAll(serviceHeader);
                // An empty table returns null rather than an empty list.
                if (batches != null && batches.Any())
                    return batches.ProjectedAsCollection<AccruedInterestBatchDTO>();

                return null;
            }
        }

        /// <summary>
        /// Retrieve a paged sorted collection of all AccruedInterestBatch instances that match the criteria.
        /// </summary>
        /// <param name="status">Return only instances which match the provided status value.</param>
        /// <param name="startDate">Return only instances whose creation date is older than this.</param>
        /// <param name="endDate">Return only instances whose creation date is not older than this.</param> 
        /// <param name="text">Returns only instances which match the text in any of the identifying fields.</param>
        /// <param name="pageIndex">The start page index.</param>
        /// <param name="pageSize">The size of each page.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// PageCollectionInfo instance of <see cref="AccruedInterestBatch"/> instances.
        /// </returns>
        public PageCollectionInfo<AccruedInterestBatchDTO> FindAccruedInterestBatches(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // initialize arguments
                var criteria = AccruedInterestBatchSpecifications.AccruedInterestBatchesWithDateRangeAndStatus(startDate, endDate, status, text);

                var sortInfo = new List<string> { "SequentialId" };
                var interestBatches = _accruedInterestBatchRepository.AllMatchingPaged(criteria, pageIndex, pageSize, sortInfo, true, serviceHeader);
                if (interestBatches != null)
                {
                    var interestBatchDTOs = interestBatches.PageCollection.ProjectedAsCollection<AccruedInterestBatchDTO>();
                    var itemsCount = interestBatches.ItemsCount;

                    return new PageCollectionInfo<AccruedInterestBatchDTO>()
                    {
                        PageCollection = interestBatchDTOs,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Retrieve a paged sorted collection of all AccruedInterestBatch instances that match the criteria.
        /// </summary>
        /// <param name="branchIds">Return only instances whose BranchId value is contained in this list.</param>
        /// <param name="status">Return only instances which match the provided status value.</param>
        /// <param name="startDate">Return only instances whose creation date is older than this.</param>
        /// <param name="endDate">Return only instances whose creation date is not older than this.</param> 
        /// <param name="text">Returns only instances which match the text in any of the identifying fields.</param> 
        /// <param name="pageIndex">The start page index.</param>
        /// <param name="pageSize">The size of each page.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// PageCollectionInfo instance of <see cref="AccruedInterestBatch"/> instances.
        /// </returns>
        public PageCollectionInfo<AccruedInterestBatchDTO> FindAccruedInterestBatches(List<Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // A null or empty branch list returns null rather than all branches.
            if (branchIds != null && branchIds.Any())
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    // initialize arguments
                    var criteria = AccruedInterestBatchSpecifications.AccruedInterestBatchesWithDateRangeAndStatus(startDate, endDate, status, text, branchIds.ExtendedToArray());

                    var sortInfo = new List<string> { "SequentialId" };
                    var interestBatches = _accruedInterestBatchRepository.AllMatchingPaged(criteria, pageIndex, pageSize, sortInfo, true, serviceHeader);
                    if (interestBatches != null)
                    {
                        var interestBatchDTOs = interestBatches.PageCollection.ProjectedAsCollection<AccruedInterestBatchDTO>();
                        var itemsCount = interestBatches.ItemsCount;

                        return new PageCollectionInfo<AccruedInterestBatchDTO>()
                        {
                            PageCollection = interestBatchDTOs,
                            ItemsCount = itemsCount
                        };
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves the singleton instance of AccruedInterestBatch that the provided id identifies.
        /// </summary>
        /// <param name="accruedInterestBatchId">The id of the target AccruedInterestBatch.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// The AccruedInterestBatch instance.
        /// </returns>
        public AccruedInterestBatchDTO FindAccruedInterestBatch(Guid accruedInterestBatchId, ServiceHeader serviceHeader)
        {
            if (accruedInterestBatchId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var interestBatch = _accruedInterestBatchRepository.Get(accruedInterestBatchId, serviceHeader);
                    if (interestBatch != null)
                    {
                        return interestBatch.ProjectedAs<AccruedInterestBatchDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves the singleton instance of AccruedInterestBatchEntry that the provided id identifies.
        /// </summary>
        /// <param name="accruedInterestBatchEntryId">The id of the target AccruedInterestBatchEntry.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// The AccruedInterestBatchEntry instance.
        /// </returns>
        public AccruedInterestBatchEntryDTO FindAccruedInterestBatchEntry(Guid accruedInterestBatchEntryId, ServiceHeader serviceHeader)
        {
            if (accruedInterestBatchEntryId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var interestBatchEntry = _accruedInterestBatchEntryRepository.Get(accruedInterestBatchEntryId, serviceHeader);
                    if (interestBatchEntry != null)
                    {
                        return interestBatchEntry.ProjectedAs<AccruedInterestBatchEntryDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves the singleton instance of AccruedInterestBatch that the provided id identifies.
        /// This version of the method is used for caching.
        /// </summary>
        /// <param name="accruedInterestBatchId">The id of the target AccruedInterestBatch.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// The AccruedInterestBatch instance.
        /// </returns>
        public AccruedInterestBatchDTO FindCachedAccruedInterestBatch(Guid accruedInterestBatchId, ServiceHeader serviceHeader)
        {
            // The cache key combines the application domain name with the batch id, so tenants
            // sharing the cache do not collide. The cached DTO is not refreshed here when the
            // batch later changes. A null result from FindAccruedInterestBatch is cached as well.
            return _appCache.GetOrAdd(String.Format("{0}_AccruedInterestBatch_{1}", serviceHeader.ApplicationDomainName, accruedInterestBatchId.ToString("D")), () =>
            {
                return this.FindAccruedInterestBatch(accruedInterestBatchId, serviceHeader);
            });
        }

        /// <summary>
        /// Retrieve a paged sorted collection of AccruedInterestBatchEntry instances as identified by the given parameters.
        /// </summary>    
        /// <param name="accruedInterestBatchId"></param>
        /// <param name="status">Return only instances which match the provided status value.</param>
        /// <param name="text">Return only instances which match the text in any of the sentient fields.</param>
        /// <param name="pageIndex">The start page index.</param>
        /// <param name="pageSize">The size of each page.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// PageCollectionInfo instance of <see cref="AccruedInterestBatchEntry"/> instances.
        /// </returns>
        public PageCollectionInfo<AccruedInterestBatchEntryDTO> FindAccruedInterestBatchEntriesByAccruedInterestBatchId(Guid accruedInterestBatchId, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // initialize arguments
                var criteria = AccruedInterestBatchEntrySpecifications.AccruedInterestBatchEntryWithAccruedInterestBatchId(accruedInterestBatchId, status, text, customerFilter);

                var sortInfo = new List<string> { "SequentialId" };
                var interestBatchEntries = _accruedInterestBatchEntryRepository.AllMatchingPaged(criteria, pageIndex, pageSize, sortInfo, true, serviceHeader);
                if (interestBatchEntries != null)
                {
                    var interestBatchEntryDTOs = interestBatchEntries.PageCollection.ProjectedAsCollection<AccruedInterestBatchEntryDTO>();
                    var itemsCount = interestBatchEntries.ItemsCount;
                    // TotalItems counts every entry in the batch with no filters, while ItemsCount
                    // is the filtered count.
                    var totalItems = this._accruedInterestBatchEntryRepository.AllMatchingCount(AccruedInterestBatchEntrySpecifications.AccruedInterestBatchEntryWithAccruedInterestBatchId(accruedInterestBatchId), serviceHeader);
                    // TotalApportioned is the sum across the whole batch, regardless of the status
                    // and text filters applied to the page.
                    var totalApportioned = this._sqlCommandAppService.FindAccruedInterestBatchEntriesTotal(accruedInterestBatchId, serviceHeader);

                    return new PageCollectionInfo<AccruedInterestBatchEntryDTO>()
                    {
                        PageCollection = interestBatchEntryDTOs,
                        ItemsCount = itemsCount,
                        TotalItems = totalItems,
                        TotalApportioned = totalApportioned,
                        // We want Total Items rather than entries** for this particular search, so we override here
                        StatusEntries = String.Format("{0}/{1}", itemsCount, totalItems)
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Retrieve a paged sorted collection of random InterestBatchEntry instances as identified by the given parameters.
        /// </summary>         
        /// <param name="pageSize">The size of each page.</param>
        /// <param name="daysCap">Maximum number of days of the year passed.</param>
        /// <param name="serviceHeader">The service header passed to each service containing extra info.</param>
        /// <returns>
        /// Collection of valid <see cref="AccruedInterestBatchEntry"/> instances.
        /// </returns>
        public PageCollectionInfo<AccruedInterestBatchEntryDTO> FindQueableAccruedInterestBatchEntries(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // initialize arguments
                var criteria = AccruedInterestBatchEntrySpecifications.QueableAccruedInterestBatchEntries(daysCap);

                var sortInfo = new List<string> { "SequentialId" };
                // Entries are picked at random up to pageSize, so that concurrent workers are less
                // likely to pick the same rows. Which entries count as queueable, and how daysCap
                // limits them, is decided by the specification.
                var interestBatchEntries = _accruedInterestBatchEntryRepository.AllMatchingRandom(criteria, pageSize, sortInfo, true, serviceHeader);
                if (interestBatchEntries != null)
                {
                    var interestBatchEntryDTOs = interestBatchEntries.PageCollection.ProjectedAsCollection<AccruedInterestBatchEntryDTO>();
                    var itemsCount = interestBatchEntries.ItemsCount;

                    return new PageCollectionInfo<AccruedInterestBatchEntryDTO>()
                    {
                        PageCollection = interestBatchEntryDTOs,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        #endregion

        #region Helper Members

        private bool UpdateAccruedInterestBatchEntries(AccruedInterestBatchDTO accruedInterestBatchDTO, List<CustomerAccountBalanceSpoolEntryDTO> customerAccountBalanceSpoolEntries, ServiceHeader serviceHeader)
        {
            var result = false;
            if (accruedInterestBatchDTO != null && customerAccountBalanceSpoolEntries != null)
            {
                // A read-only scope is enough here. Rows are written through BulkInsert, not
                // through this context, so nothing is saved on it.
                using (var dbContextScope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var batch = _accruedInterestBatchRepository.Get(accruedInterestBatchDTO.Id, serviceHeader);
                    if (batch != null)
                    {
                        // Entries may only be added while the batch is Pending or Deferred. The
                        // exception is thrown inside the background task, so it does not reach the
                        // creator of the batch.
                        if (!batch.Status.In(new[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                            throw new InvalidOperationException(String.Format("Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{0}'.", ((BatchStatus)batch.Status).GetDescription()));

                        if (customerAccountBalanceSpoolEntries.Any())
                        {
                            // Interest is calculated ONLY for Savings and Deposit accounts
                            var entries = new List<AccruedInterestBatchEntry>();
                            foreach (var accountBalanceSpoolEntry in customerAccountBalanceSpoolEntries)
                            {
                                // Interest is computed only for Savings and Deposit accounts.
                                // Spool rows for every other account type are skipped without an
                                // entry.
                                if (accountBalanceSpoolEntry.CustomerAccountCustomerAccountTypeProductCode.In(new[] { (int)CustomerAccountType.Savings, (int)CustomerAccountType.Deposit }))
                                {
                                    var customerAccountDTO = this._customerAccountAppService.FindCustomerAccountSummary(accountBalanceSpoolEntry.CustomerAccountId, serviceHeader);
                                    if (customerAccountDTO != null)
                                    {
                                        // convert to more informative detailed DTO
                                        var customerAccount = customerAccountDTO.ProjectedAs<CustomerAccountDTO>();
                                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO>() { customerAccount }, serviceHeader, true);

                                        // compute the math
                                        var balanceMonth = 0M;
                                        // Only the balance column for the batch month is used. A
                                        // Month value outside January to December leaves
                                        // balanceMonth at 0, so the yield is 0.
                                        switch ((Month)accruedInterestBatchDTO.Month)
                                        {
                                            case Month.January:
                                                balanceMonth = accountBalanceSpoolEntry.January;
                                                break;
                                            case Month.February:
                                                balanceMonth = accountBalanceSpoolEntry.February;
                                                break;
                                            case Month.March:
                                                balanceMonth = accountBalanceSpoolEntry.March;
                                                break;
                                            case Month.April:
                                                balanceMonth = accountBalanceSpoolEntry.April;
                                                break;
                                            case Month.May:
                                                balanceMonth = accountBalanceSpoolEntry.May;
                                                break;
                                            case Month.June:
                                                balanceMonth = accountBalanceSpoolEntry.June;
                                                break;
                                            case Month.July:
                                                balanceMonth = accountBalanceSpoolEntry.July;
                                                break;
                                            case Month.August:
                                                balanceMonth = accountBalanceSpoolEntry.August;
                                                break;
                                            case Month.September:
                                                balanceMonth = accountBalanceSpoolEntry.September;
                                                break;
                                            case Month.October:
                                                balanceMonth = accountBalanceSpoolEntry.October;
                                                break;
                                            case Month.November:
                                                balanceMonth = accountBalanceSpoolEntry.November;
                                                break;
                                            case Month.December:
                                                balanceMonth = accountBalanceSpoolEntry.December;
                                                break;
                                        }

                                        var interestRate = customerAccount.CustomerAccountTypeTargetProductAnnualPercentageYield;

                                        int divisor = 12;
                                        // The annual percentage yield is spread evenly over 12
                                        // months. Example: a yield of 6 gives 6 / 100 / 12 = 0.005
                                        // per month, and a balance of 10,000 then accrues 50.
                                        // Because the arithmetic is in double, the yield stored as
                                        // decimal can carry binary rounding.
                                        double rate = (interestRate / 100) / divisor;

                                        // Assume 1 - Savings accounts wil only need Annual Percentage Yield for calculation of interest - Other cases need to be examined
                                        double actualInterest = (double)balanceMonth * rate;
                                        // With IgnoreNegativeYield set, an entry is kept only when
                                        // actualInterest is strictly positive, so zero and
                                        // negative yields are dropped. Example: a balance of -500
                                        // at a 6% yield gives -2.5, which is skipped. With the
                                        // flag clear, every computed value becomes an entry,
                                        // including zero and negative ones.
                                        if (!accruedInterestBatchDTO.IgnoreNegativeYield || !((actualInterest * -1) >= 0))
                                        {
                                            var entry = AccruedInterestBatchEntryFactory.CreateAccruedInterestBatchEntry(batch.Id,
                                                accountBalanceSpoolEntry.CustomerAccountId, (decimal)actualInterest);
                                            entry.Status = (byte)BatchStatus.Pending;
                                            entries.Add(entry);
                                        }
                                    }
                                }
                            }

                            if (entries.Any())
                            {
                                var bcpBatchEntries = new List<AccruedInterestBatchEntryBulkCopyDTO>();
                                // The bulk copy rows take CreatedBy from the current header user
                                // and copy the other fields from the factory-built entities.
                                entries.ForEach(c => 
                                {
                                    var bcpBatchEntry = new AccruedInterestBatchEntryBulkCopyDTO
                                    {
                                        Id = c.Id,
                                        AccruedInterestBatchId = c.AccruedInterestBatchId,
                                        CustomerAccountId = c.CustomerAccountId,
                                        Yield = c.Yield,
                                        Status = c.Status,
                                        CreatedBy = serviceHeader.ApplicationUserName,
                                        CreatedDate = c.CreatedDate
                                    };
                                    bcpBatchEntries.Add(bcpBatchEntry);
                                });
                                

                                // BulkInsert writes straight to the entries table and bypasses the
                                // repository. Each page is inserted separately, so a failure
                                // partway through leaves the earlier pages in place.
                                result = this._sqlCommandAppService.BulkInsert<AccruedInterestBatchEntryBulkCopyDTO>(String.Format("{0}{1}", DefaultSettings.Instance.TablePrefix, this._accruedInterestBatchEntryRepository.Pluralize()),
                                    bcpBatchEntries, serviceHeader);
                            }
                        }
                    }
                }
            }

            return result;
        }

        private bool MarkAccruedInterestBatchEntryPosted(Guid accruedInterestBatchEntryId, ServiceHeader serviceHeader)
        {
            var result = false;
            if (accruedInterestBatchEntryId == Guid.Empty)
                return result;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var entry = _accruedInterestBatchEntryRepository.Get(accruedInterestBatchEntryId, serviceHeader);
                if (entry != null)
                {
                    if (entry.Status == (byte)BatchStatus.Pending)
                    {
                        entry.Status = (byte)BatchStatus.Posted;
                        // True only when a row actually changed, which the caller uses as its gate
                        // for posting.
                        result = dbContextScope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }

            return result;
        }

        private bool MarkAccruedInterestBatchEntryExceptionRaised(Guid accruedInterestBatchEntryId, string exceptionMessage, ServiceHeader serviceHeader)
        {
            var result = false;
            if (accruedInterestBatchEntryId == Guid.Empty)
                return result;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var entry = _accruedInterestBatchEntryRepository.Get(accruedInterestBatchEntryId, serviceHeader);
                if (entry != null)
                {
                    // Any exception, including a missing G/L account, moves the entry to Deferred
                    // whatever state it was in.
                    entry.Status = (byte)BatchStatus.Deferred;
                    entry.ExceptionMessage = exceptionMessage;
                    result = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }

            return result;
        }
        #endregion
    }
}
