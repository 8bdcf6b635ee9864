/*
 * Builds loan aging snapshots: a spool header, one queued entry per disbursed loan account with a
 * loan case, and per-entry arrears figures worked out later. SpoolLoanAging creates the header and
 * bulk-inserts entries page by page on a background task, then hands the entry ids to the broker
 * service. Broker-driven processing is expected to call PostLoanAgingSpoolEntry per id; it moves
 * the entry from Queued to Posted, computes balances and arrears as of the spool cut-off date, and
 * stores them on the entry. The UnPost methods reverse this by clearing the figures, setting
 * entries back to Queued and re-sending them to the broker. The Find methods are read-only queries
 * that project entities to DTOs.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Application.MainBoundedContext.AccountsModule.Services;
using Infrastructure.Crosscutting.Framework.Configuration;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanAgingSpoolEntryAgg;
using Domain.Seedwork;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.BackOfficeModule.Services;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.DTO.AccountsModule;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class LoanAgingSpoolAppService : ILoanAgingSpoolAppService
    {
        /// <summary>
        /// Every dependency is checked for null in the constructor, so these fields are non-null
        /// for the whole life of the service.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanAgingSpool> _loanAgingSpoolRepository;
        private readonly IRepository<LoanAgingSpoolEntry> _loanAgingSpoolEntryRepository;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly IAgingAnalysisAppService _agingAnalysisAppService;
        private readonly ISqlCommandAppService _sqlCommandAppService;
        private readonly IBrokerService _brokerService;
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        private readonly IAppCache _appCache;
        private readonly NumberFormatInfo _nfi;

        public LoanAgingSpoolAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<LoanAgingSpool> loanAgingSpoolRepository, 
            IRepository<LoanAgingSpoolEntry> loanAgingSpoolEntryRepository, 
            ICustomerAccountAppService customerAccountAppService, 
            IAgingAnalysisAppService agingAnalysisAppService, 
            ISqlCommandAppService sqlCommandAppService, 
            IBrokerService brokerService, 
            IServiceBrokerConfigOptions serviceBrokerConfigOptions, 
            IAppCache appCache)
        {
            // The checks run in parameter order, so the first null argument names the exception.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (loanAgingSpoolRepository == null)
                throw new ArgumentNullException("loanAgingSpoolRepository");
            if (loanAgingSpoolEntryRepository == null)
                throw new ArgumentNullException("loanAgingSpoolEntryRepository");
            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");
            if (agingAnalysisAppService == null)
                throw new ArgumentNullException("agingAnalysisAppService");
            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");
            if (brokerService == null)
                throw new ArgumentNullException("brokerService");
            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");
            if (appCache == null)
                throw new ArgumentNullException("appCache");
            _dbContextScopeFactory = dbContextScopeFactory;
            _loanAgingSpoolRepository = loanAgingSpoolRepository;
            _loanAgingSpoolEntryRepository = loanAgingSpoolEntryRepository;
            _customerAccountAppService = customerAccountAppService;
            _agingAnalysisAppService = agingAnalysisAppService;
            _sqlCommandAppService = sqlCommandAppService;
            _brokerService = brokerService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _appCache = appCache;
            _nfi = new NumberFormatInfo { CurrencySymbol = string.Empty };
        }

        #region CRUD

        #region LoanAgingSpool

        /// <summary>
        ///     Gets a list of LoanAgingSpoolDTO items.
        /// </summary>
        /// <param name="startDate">start date filter for returned list</param>
        /// <param name="endDate">end date filter for returned list</param>
        /// <param name="text">text filter for returned list</param>
        /// <param name="pageIndex">page index</param>
        /// <param name="pageSize">page size</param>
        /// <param name="serviceHeader">service header for auditing, logging, etc.</param>
        /// <returns>a list of LoanAgingSpoolDTO items</returns>
        public PageCollectionInfo<LoanAgingSpoolDTO> FindLoanAgingSpools(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // A read-only scope is enough here because the method only queries and projects;
            // nothing is saved.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LoanAgingSpoolSpecifications.LoanAgingSpoolsWithDateRangeAndFilter(startDate, endDate, text);
                var orderingFields = new List<string>(new[] { "SequentialId" });
                // Results are paged on SequentialId. ItemsCount in the returned object is taken as
                // reported by the repository.
                var loanAgingSpools = _loanAgingSpoolRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderingFields, true, serviceHeader);
                if (loanAgingSpools != null)
                {
                    var loanAgingSpoolDTOs = loanAgingSpools.PageCollection.ProjectedAsCollection<LoanAgingSpoolDTO>();
                    var itemsCount = loanAgingSpools.ItemsCount;
                    return new PageCollectionInfo<LoanAgingSpoolDTO>()
                    {
                        PageCollection = loanAgingSpoolDTOs,
                        ItemsCount = itemsCount
                    };
                }
                // A null from the repository is passed on as null, not as an empty page.
                return null;
            }
        }

        /// <summary>
        ///     Returns a persistent LoanAgingSpoolEntryDTO.
        /// </summary>
        /// <param name="loanAgingSpoolEntryId">instance id of LoanAgingSpoolEntryDTO</param>
        /// <param name="serviceHeader">service header for auditing, logging, etc.</param>
        /// <returns>a valid persistent instance of LoanAgingSpoolEntryDTO or null</returns>
        public LoanAgingSpoolEntryDTO FindLoanAgingSpoolEntry(Guid loanAgingSpoolEntryId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without opening a database scope.
            if (loanAgingSpoolEntryId == Guid.Empty)
                return null;
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var loanAgingSpoolEntry = _loanAgingSpoolEntryRepository.Get(loanAgingSpoolEntryId, serviceHeader);
                if (loanAgingSpoolEntry != null)
                    return loanAgingSpoolEntry.ProjectedAs<LoanAgingSpoolEntryDTO>();
                return null;
            }
        }

        /// <summary>
        ///     Returns a non-paged collection of LoanAgingSpoolEntryDTO items.
        /// </summary>
        /// <param name="loanAgingSpoolId">loan aging spool id</param>
        /// <param name="serviceHeader">service header for auditing, logging, etc.</param>
        /// <returns>a list of LoanAgingSpoolEntryDTO</returns>
        public List<LoanAgingSpoolEntryDTO> FindLoanAgingSpoolEntries(Guid loanAgingSpoolId, ServiceHeader serviceHeader)
        {
            // An empty spool id and a spool with no entries both give null, never an empty list.
            // UnPostLoanAgingSpoolEntries relies on this null check before doing any work.
            if (loanAgingSpoolId == Guid.Empty)
                return null;
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // This overload of the specification takes only the spool id, so entries of every
                // status are returned.
                var spec = LoanAgingSpoolEntrySpecifications.LoanAgingSpoolEntryWithLoanAgingSpoolId(loanAgingSpoolId);
                var loanAgingSpoolEntries = _loanAgingSpoolEntryRepository.AllMatching(spec, serviceHeader);
                if (loanAgingSpoolEntries != null && loanAgingSpoolEntries.Any())
                    return loanAgingSpoolEntries.ProjectedAsCollection<LoanAgingSpoolEntryDTO>();
                return null;
            }
        }

        /// <summary>
        /// Gets a list of LoanAgingSpoolEntryDTO items.
        /// </summary>
        /// <param name="loanAgingSpoolId">loan aging spool id</param>
        /// <param name="text">text filter for returned list</param>
        /// <param name="status">status filter for returned list</param>
        /// <param name="customerFilter">customer filter for returned list</param>
        /// <param name="pageIndex">page index</param>
        /// <param name="pageSize">page size</param>
        /// <param name="serviceHeader">service header for auditing, logging, etc.</param>
        /// <returns>a list of LoanAgingSpoolEntryDTO items</returns>
        public PageCollectionInfo<LoanAgingSpoolEntryDTO> FindLoanAgingSpoolEntries(Guid loanAgingSpoolId, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Status, text and customer filters narrow the page, while the count on the next
                // lines uses the id-only specification.
                var spec = LoanAgingSpoolEntrySpecifications.LoanAgingSpoolEntryWithLoanAgingSpoolId(loanAgingSpoolId, status, text, customerFilter);
                var orderingFields = new List<string>(new[] { "SequentialId" });
                var loanAgingSpoolEntries = _loanAgingSpoolEntryRepository.AllMatchingPaged(spec, pageIndex, pageSize, orderingFields, true, serviceHeader);
                if (loanAgingSpoolEntries != null)
                {
                    var loanAgingSpoolEntryDTOs = loanAgingSpoolEntries.PageCollection.ProjectedAsCollection<LoanAgingSpoolEntryDTO>();
                    var itemsCount = loanAgingSpoolEntries.ItemsCount;
                    // TotalItems counts all entries of the spool and ignores the status, text and
                    // customer filters. StatusEntries is therefore "page count/spool total", e.g.
                    // 12 matching on this page out of 40 in the spool gives "12/40".
                    var totalItems = _loanAgingSpoolEntryRepository.AllMatchingCount(LoanAgingSpoolEntrySpecifications.LoanAgingSpoolEntryWithLoanAgingSpoolId(loanAgingSpoolId), serviceHeader);
                    return new PageCollectionInfo<LoanAgingSpoolEntryDTO>()
                    {
                        PageCollection = loanAgingSpoolEntryDTOs,
                        ItemsCount = itemsCount,
                        TotalItems = totalItems,
                        StatusEntries = string.Format("{0}/{1}", itemsCount, totalItems)
                    };
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Picks entries that the daysCap specification treats as queueable. It takes a size and
        /// ordering fields but no page index, and returns only the page and its ItemsCount, without
        /// a total.
        /// </summary>
        public PageCollectionInfo<LoanAgingSpoolEntryDTO> FindQueableLoanAgingSpoolEntries(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var spec = LoanAgingSpoolEntrySpecifications.QueableLoanAgingSpoolEntries(daysCap);
                var orderingFields = new List<string>(new[] { "SequentialId" });
                // AllMatchingRandom receives pageSize as its only size argument; the caller
                // decides how large the batch is.
                var loanAgingSpoolEntries = _loanAgingSpoolEntryRepository.AllMatchingRandom(spec, pageSize, orderingFields, true, serviceHeader);
                if (loanAgingSpoolEntries != null)
                {
                    var loanAgingSpoolEntryDTOs = loanAgingSpoolEntries.PageCollection.ProjectedAsCollection<LoanAgingSpoolEntryDTO>();
                    var itemsCount = loanAgingSpoolEntries.ItemsCount;
                    return new PageCollectionInfo<LoanAgingSpoolEntryDTO>()
                    {
                        PageCollection = loanAgingSpoolEntryDTOs,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Returns true as soon as the background task is started, so the result says nothing about
        /// whether the spool or its entries were created; failures inside the task are not reported
        /// to the caller.
        /// </summary>
        public bool SpoolLoanAging(LoanAgingSpoolDTO loanAgingSpoolDTO, ServiceHeader serviceHeader)
        {
            // Everything below runs on a thread-pool task with the caller's serviceHeader and DTO
            // captured; each database step opens its own scope inside the task.
            Task.Run(() =>
            {
                //Create new LoanAgingSpool
                loanAgingSpoolDTO = AddNewLoanAgingSpool(loanAgingSpoolDTO, serviceHeader);
                //check if it is not null
                if (loanAgingSpoolDTO != null)
                {
                    // The try/finally means the broker hand-off below still runs after a paging or
                    // insert failure, so entries already inserted still get queued; the exception
                    // then ends the task.
                    try
                    {
                        var customerAccountYield = 0;
                        var currentPageIndex = 0;
                        // The last configured page size is used as the batch size, both for paging
                        // accounts and for the TOP limit in the finally block.
                        var pageSize = DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1];
                        //Disbursed And LoanCasing Loan Accounts (PageSize is maxPageSize)
                        var customerAccountsPaged = _customerAccountAppService.FindCustomerAccountSummaryDTOsByProductCode((int)TargetProductCode.Loan,
                            string.Empty, (int)CustomerAccountStatu.Disbursed, currentPageIndex, pageSize, serviceHeader);
                        //check if it is not null
                        if (customerAccountsPaged != null && customerAccountsPaged.PageCollection != null)
                        {
                            //Assign Total Available Entries
                            customerAccountYield = customerAccountsPaged.ItemsCount;
                            //Update LoanAgingSpoolEntries
                            UpdateLoanAgingSpoolEntries(loanAgingSpoolDTO, customerAccountsPaged.PageCollection, serviceHeader);
                            // Only when the first page's ItemsCount exceeds one page does paging
                            // continue. The loop treats ItemsCount as the total across all pages.
                            if (customerAccountYield > pageSize)
                            {
                                currentPageIndex = 1;
                                // Trace with pageSize 100 and 250 accounts: page 0 is read above,
                                // then indexes 1 (100 <= 250) and 2 (200 <= 250) are read, and 3
                                // stops (300 > 250). With exactly 200 accounts, index 2 is still
                                // requested (200 <= 200); an empty page makes
                                // UpdateLoanAgingSpoolEntries insert nothing.
                                while ((pageSize*(currentPageIndex)) <= customerAccountYield)
                                {
                                    //Disbursed And LoanCasing Loan Accounts (PageSize is maxPageSize)
                                    customerAccountsPaged = _customerAccountAppService.FindCustomerAccountSummaryDTOsByProductCode((int)TargetProductCode.Loan,
                                        string.Empty, (int)CustomerAccountStatu.Disbursed, currentPageIndex, pageSize, serviceHeader);
                                    //check if it is not null
                                    if (customerAccountsPaged == null || customerAccountsPaged.PageCollection == null)
                                        break;
                                    //Update LoanAgingSpoolEntries
                                    UpdateLoanAgingSpoolEntries(loanAgingSpoolDTO, customerAccountsPaged.PageCollection, serviceHeader);
                                    // A null page or null collection breaks out early; otherwise
                                    // the index rises by one per batch until the condition fails.
                                    currentPageIndex++;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // The ids are read back from the table rather than kept in memory, so only
                        // entries that actually reached the database are sent to the broker.
                        using (_dbContextScopeFactory.CreateReadOnly())
                        {
                            //Query Posted Entries
                            var statement = string.Format(@"SELECT TOP {0} Id
                                    FROM {1}{2}
                                    WHERE(LoanAgingSpoolId = @LoanAgingSpoolId)",
                                DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1], DefaultSettings.Instance.TablePrefix,
                                _loanAgingSpoolEntryRepository.Pluralize());
                            // The statement has TOP set to the largest page size, so at most that
                            // many entry ids of this spool are sent to the broker in this step.
                            // The table name is the configured prefix plus the repository's
                            // pluralized name.
                            var loanAgingSpoolEntriesIds = _loanAgingSpoolEntryRepository.DatabaseSqlQuery<Guid>(statement, serviceHeader,
                                new SqlParameter("LoanAgingSpoolId", loanAgingSpoolDTO.Id));
                            if (loanAgingSpoolEntriesIds != null)
                            {
                                // Only the Id is filled in on each DTO; the broker receives ids,
                                // not entry data.
                                var loanAgingSpoolDTOs = loanAgingSpoolEntriesIds.Select(l => new LoanAgingSpoolEntryDTO { Id = l });
                                // The entries are sent with DMLCommand.Insert; the UnPost methods
                                // use the same call to put entries back in the queue.
                                _brokerService.ProcessLoanAgingSpoolEntries(DMLCommand.Insert, serviceHeader, loanAgingSpoolDTOs.ToArray());
                            }
                        }
                    }
                }
            });
            // The caller gets true even when AddNewLoanAgingSpool returns null and nothing is
            // spooled.
            return true;
        }

        /// <summary>
        /// Order matters: the entry is first switched from Queued to Posted in its own scope, then
        /// reloaded, then its figures are computed and saved in a second scope. If the switch fails
        /// (empty id, missing entry, or an entry not in Queued), nothing is computed and false is
        /// returned.
        /// </summary>
        public bool PostLoanAgingSpoolEntry(Guid loanAgingSpoolEntryId, ServiceHeader serviceHeader)
        {
            var saved = false;
            // Because MarkLoanAgingSpoolEntryPosted commits on its own, a failure in any later
            // step leaves the entry Posted with empty figures; UnPostLoanAgingSpoolEntry can set
            // it back to Queued.
            if (MarkLoanAgingSpoolEntryPosted(loanAgingSpoolEntryId, serviceHeader))
            {
                //Find Loan Aging Spool Entry
                var loanAgingSpoolEntryDTO = FindLoanAgingSpoolEntry(loanAgingSpoolEntryId, serviceHeader);
                // The reload reads the spool's cut-off date and date filter together with the
                // account fields that the balance and arrears calls need; a null DTO or a status
                // other than Posted ends the method with false.
                if (loanAgingSpoolEntryDTO == null || loanAgingSpoolEntryDTO.Status != (int)LoanAgingSpoolEntryStatus.Posted)
                    return saved;
                // A CustomerAccountDTO is built from the entry's flattened customer-account
                // fields, so the balance and arrears services can work without loading the account
                // itself.
                var customerAccount = new CustomerAccountDTO
                {
                    Id = loanAgingSpoolEntryDTO.CustomerAccountId,
                    CustomerId = loanAgingSpoolEntryDTO.CustomerAccountCustomerId,
                    LoanCaseId = loanAgingSpoolEntryDTO.CustomerAccountLoanCaseId,
                    CustomerAccountTypeProductCode = loanAgingSpoolEntryDTO.CustomerAccountCustomerAccountTypeProductCode,
                    CustomerAccountTypeTargetProductCode = loanAgingSpoolEntryDTO.CustomerAccountCustomerAccountTypeTargetProductCode,
                    CustomerAccountTypeTargetProductId = loanAgingSpoolEntryDTO.CustomerAccountCustomerAccountTypeTargetProductId,
                    CustomerAccountTypeSequenceNumber = loanAgingSpoolEntryDTO.CustomerAccountCustomerAccountTypeSequenceNumber
                };
                //Find Customer Account Book Balances
                customerAccount.PrincipalBalance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccount, (int)Domain.MainBoundedContext.AccountsModule.Aggregates.LedgerAccountAgg.LedgerAccountType.Principal,
                    loanAgingSpoolEntryDTO.LoanAgingSpoolCutOffDate, serviceHeader, false, loanAgingSpoolEntryDTO.LoanAgingSpoolDateFilter);
                // Principal and interest book balances are both taken as of the spool cut-off date
                // and use the spool's date filter, so every entry of one spool is measured on the
                // same basis.
                customerAccount.InterestBalance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccount, (int)Domain.MainBoundedContext.AccountsModule.Aggregates.LedgerAccountAgg.LedgerAccountType.Interest,
                    loanAgingSpoolEntryDTO.LoanAgingSpoolCutOffDate, serviceHeader, false, loanAgingSpoolEntryDTO.LoanAgingSpoolDateFilter);
                //Evaluate Loan Arrears Position (adjust the used dateTime so that it is EOD)
                var adjustedCutOffDate = loanAgingSpoolEntryDTO.LoanAgingSpoolCutOffDate.AdjustTimeSpan();
                // The arrears evaluation receives the adjusted date and the account DTO holding
                // the two balances; the Loan* values copied onto the entry below are read from
                // that same DTO after this call.
                _agingAnalysisAppService.EvaluateLoanArrearsPosition(customerAccount, adjustedCutOffDate, serviceHeader);
                //Update Loan Aging Spool Entries With the new balances for customer account
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    // The entry is fetched again inside a writable scope, because the DTO from
                    // FindLoanAgingSpoolEntry came from a read-only scope and cannot be saved.
                    var loanAgingSpoolEntry = _loanAgingSpoolEntryRepository.Get(loanAgingSpoolEntryDTO.Id, serviceHeader);
                    if (loanAgingSpoolEntry != null)
                    {
                        loanAgingSpoolEntry.PrincipalBalance = customerAccount.PrincipalBalance;
                        loanAgingSpoolEntry.InterestBalance = customerAccount.InterestBalance;
                        loanAgingSpoolEntry.LastPayment = customerAccount.LoanLastPayment;
                        loanAgingSpoolEntry.LastPrincipalPayment = customerAccount.LoanLastPrincipalPayment;
                        loanAgingSpoolEntry.LastInterestPayment = customerAccount.LoanLastInterestPayment;
                        loanAgingSpoolEntry.LastPaymentDueDate = customerAccount.LoanLastPaymentDueDate;
                        loanAgingSpoolEntry.ExpectedBalance = customerAccount.LoanBalanceExpected;
                        loanAgingSpoolEntry.DefaultedAmount = customerAccount.LoanDefaultAmount;
                        loanAgingSpoolEntry.PrepaidAmount = customerAccount.LoanPrepaidAmount;
                        loanAgingSpoolEntry.DefaultTimeline = customerAccount.LoanDefaultTimeline;
                        loanAgingSpoolEntry.Classification = customerAccount.LoanClassification;
                        loanAgingSpoolEntry.ProvisionPercentage = customerAccount.LoanLossProvisionPercentage;
                        loanAgingSpoolEntry.ProvisionAmount = customerAccount.LoanLossProvisionAmount;
                        // saved is true only when SaveChanges reports at least one written row.
                        saved = dbContextScope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }
            return saved;
        }

        /// <summary>
        /// Resets one entry so it can be computed again: its figures are cleared, it goes back to
        /// Queued, and it is resent to the broker.
        /// </summary>
        public bool UnPostLoanAgingSpoolEntry(Guid loanAgingSpoolEntryId, ServiceHeader serviceHeader)
        {
            var saved = false;
            if (loanAgingSpoolEntryId == Guid.Empty)
                return saved;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var loanAgingSpoolEntry = _loanAgingSpoolEntryRepository.Get(loanAgingSpoolEntryId, serviceHeader);
                // Only Posted entries are reset. Queued or missing entries leave saved false and
                // nothing is re-queued.
                if (loanAgingSpoolEntry != null && loanAgingSpoolEntry.Status == (int)LoanAgingSpoolEntryStatus.Posted)
                {
                    // Status is stored as a byte and is compared above through an int cast of the
                    // same enum.
                    loanAgingSpoolEntry.Status = (byte)LoanAgingSpoolEntryStatus.Queued;
                    // Every figure PostLoanAgingSpoolEntry writes is set to null here, so a
                    // re-post starts from an empty entry.
                    loanAgingSpoolEntry.PrincipalBalance = null;
                    loanAgingSpoolEntry.InterestBalance = null;
                    loanAgingSpoolEntry.LastPayment = null;
                    loanAgingSpoolEntry.LastPrincipalPayment = null;
                    loanAgingSpoolEntry.LastInterestPayment = null;
                    loanAgingSpoolEntry.LastPaymentDueDate = null;
                    loanAgingSpoolEntry.ExpectedBalance = null;
                    loanAgingSpoolEntry.DefaultedAmount = null;
                    loanAgingSpoolEntry.PrepaidAmount = null;
                    loanAgingSpoolEntry.DefaultTimeline = null;
                    loanAgingSpoolEntry.Classification = null;
                    loanAgingSpoolEntry.ProvisionPercentage = null;
                    loanAgingSpoolEntry.ProvisionAmount = null;
                    saved = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }
            // The broker is called only after the reset has been committed, so a queued id always
            // points to an entry that is already Queued.
            if (saved)
            {
                // Only the id is needed, as in SpoolLoanAging's hand-off.
                var loanAgingSpoolEntryDTO = new LoanAgingSpoolEntryDTO { Id = loanAgingSpoolEntryId};
                _brokerService.ProcessLoanAgingSpoolEntries(DMLCommand.Insert, serviceHeader, loanAgingSpoolEntryDTO);
            }
            return saved;
        }

        /// <summary>
        /// Unlike the single-entry method, this resets every entry of the spool whatever its
        /// current status, including entries still Queued.
        /// </summary>
        public bool UnPostLoanAgingSpoolEntries(Guid loanAgingSpoolId, ServiceHeader serviceHeader)
        {
            var saved = false;
            // A null result (empty spool id or no entries) skips the reset and returns false.
            var loanAgingSpoolEntryDTOs = FindLoanAgingSpoolEntries(loanAgingSpoolId, serviceHeader);
            if (loanAgingSpoolEntryDTOs != null && loanAgingSpoolEntryDTOs.Any())
            {
                // All entries are changed in one scope and saved with a single SaveChanges, so the
                // reset is committed as one batch.
                using (var dbContextScope = _dbContextScopeFactory.Create())
                {
                    foreach (var loanAgingSpoolEntryDTO in loanAgingSpoolEntryDTOs)
                    {
                        // Each entry is loaded again by id, since the DTO list was read in a
                        // separate read-only scope.
                        var loanAgingSpoolEntry = _loanAgingSpoolEntryRepository.Get(loanAgingSpoolEntryDTO.Id, serviceHeader);
                        if (loanAgingSpoolEntry != null)
                        {
                            loanAgingSpoolEntry.Status = (byte)LoanAgingSpoolEntryStatus.Queued;
                            loanAgingSpoolEntry.PrincipalBalance = null;
                            loanAgingSpoolEntry.InterestBalance = null;
                            loanAgingSpoolEntry.LastPayment = null;
                            loanAgingSpoolEntry.LastPrincipalPayment = null;
                            loanAgingSpoolEntry.LastInterestPayment = null;
                            loanAgingSpoolEntry.LastPaymentDueDate = null;
                            loanAgingSpoolEntry.ExpectedBalance = null;
                            loanAgingSpoolEntry.DefaultedAmount = null;
                            loanAgingSpoolEntry.PrepaidAmount = null;
                            loanAgingSpoolEntry.DefaultTimeline = null;
                            loanAgingSpoolEntry.Classification = null;
                            loanAgingSpoolEntry.ProvisionPercentage = null;
                            loanAgingSpoolEntry.ProvisionAmount = null;
                        }
                    }
                    // saved is true when at least one row was written, which is enough to resend
                    // the whole list.
                    saved = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
                if (saved)
                {
                    // Every DTO from the lookup is resent, carrying the fields projected from the
                    // entity and not just the id.
                    _brokerService.ProcessLoanAgingSpoolEntries(DMLCommand.Insert, serviceHeader, loanAgingSpoolEntryDTOs.ToArray());
                }
            }
            return saved;
        }

        #region Helpers

        /// <summary>
        /// Creates and saves the spool header and returns it as a DTO; a null input returns null,
        /// which makes SpoolLoanAging skip all further work.
        /// </summary>
        private LoanAgingSpoolDTO AddNewLoanAgingSpool(LoanAgingSpoolDTO loanAgingSpoolDTO, ServiceHeader serviceHeader)
        {
            if (loanAgingSpoolDTO == null)
                return null;
            LoanAgingSpoolDTO loanAgingSpoolDto;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                //generate batch number
                var loanAgingSpool = LoanAgingSpoolFactory.CreateLoanAgingSpool(loanAgingSpoolDTO.DateFilter, 
                    loanAgingSpoolDTO.CutOffDate, loanAgingSpoolDTO.Reference);
                // The batch number is the current highest plus one, read in the same scope before
                // the insert: an empty table gives 0 + 1 = 1, and a highest of 41 gives 42.
                loanAgingSpool.BatchNumber = _loanAgingSpoolRepository.DatabaseSqlQuery<int>(string.Format(@"SELECT ISNULL(MAX(BatchNumber),0) + 1 AS Expr1 FROM {0}{1}",
                    DefaultSettings.Instance.TablePrefix, _loanAgingSpoolRepository.Pluralize()), serviceHeader).FirstOrDefault();
                _loanAgingSpoolRepository.Add(loanAgingSpool, serviceHeader);
                // The save result is not checked; the DTO is projected from the entity after
                // saving.
                dbContextScope.SaveChanges(serviceHeader);
                loanAgingSpoolDto = loanAgingSpool.ProjectedAs<LoanAgingSpoolDTO>();
            }
            return loanAgingSpoolDto;
        }

        /// <summary>
        /// Turns one page of account summaries into Queued entries of the given spool and writes
        /// them with a bulk insert rather than through the repository. Returns true only when a
        /// bulk insert ran and reported success.
        /// </summary>
        private bool UpdateLoanAgingSpoolEntries(LoanAgingSpoolDTO loanAgingSpoolDTO, 
            List<CustomerAccountSummaryDTO> customerAccountSummaryDTOs, ServiceHeader serviceHeader)
        {
            var inserted = false;
            if (loanAgingSpoolDTO != null && customerAccountSummaryDTOs != null && customerAccountSummaryDTOs.Any())
            {
                var loanAgingSpoolEntries = new List<LoanAgingSpoolEntry>();
                foreach (var customerAccountSummaryDTO in customerAccountSummaryDTOs)
                {
                    // Accounts without a loan case id get no entry, so one page can yield fewer
                    // entries than accounts.
                    if (!customerAccountSummaryDTO.LoanCaseId.HasValue) 
                        continue;
                    //Build the Loan Aging Spool Entry
                    var loanAgingSpoolEntry = LoanAgingSpoolEntryFactory.CreateLoanAgingSpoolEntry(loanAgingSpoolDTO.Id, customerAccountSummaryDTO.Id);
                    loanAgingSpoolEntry.Status = (byte)LoanAgingSpoolEntryStatus.Queued;
                    // The user name in the service header is preferred; when it is null, the
                    // spool's CreatedBy is used.
                    loanAgingSpoolEntry.CreatedBy = serviceHeader.ApplicationUserName ?? loanAgingSpoolDTO.CreatedBy;
                    loanAgingSpoolEntries.Add(loanAgingSpoolEntry);
                }
                if (loanAgingSpoolEntries.Any())
                {
                    // The bulk-copy DTO carries only the columns set at creation (ids, status,
                    // creator, creation date); the figure columns are filled later by
                    // PostLoanAgingSpoolEntry.
                    var bcpBatchEntries = new List<LoanAgingSpoolEntryBulkCopyDTO>();
                    try
                    {
                        // If mapping throws partway through, the finally block below still
                        // bulk-inserts the entries mapped so far, and the exception then
                        // propagates to SpoolLoanAging.
                        loanAgingSpoolEntries.ForEach(c =>
                        {
                            var bcpEntry = new LoanAgingSpoolEntryBulkCopyDTO
                            {
                                Id = c.Id,
                                LoanAgingSpoolId = c.LoanAgingSpoolId,
                                CustomerAccountId = c.CustomerAccountId,
                                Status = c.Status,
                                CreatedBy = c.CreatedBy,
                                CreatedDate = c.CreatedDate
                            };
                            bcpBatchEntries.Add(bcpEntry);
                        });
                    }
                    finally
                    {
                        if (bcpBatchEntries.Any())
                        {
                            // The target table name is built the same way as in SpoolLoanAging's
                            // id query, prefix plus pluralized repository name, so both steps
                            // address the same table.
                            inserted = _sqlCommandAppService.BulkInsert<LoanAgingSpoolEntryBulkCopyDTO>(
                                string.Format("{0}{1}", DefaultSettings.Instance.TablePrefix,
                                    _loanAgingSpoolEntryRepository.Pluralize()), bcpBatchEntries, serviceHeader);
                        }
                    }
                }
            }
            return inserted;
        }

        /// <summary>
        /// Only the Queued to Posted change is allowed: entries already Posted, missing entries and
        /// an empty id all return false without writing.
        /// </summary>
        private bool MarkLoanAgingSpoolEntryPosted(Guid loanAgingSpoolEntryId, ServiceHeader serviceHeader)
        {
            var saved = false;
            if (loanAgingSpoolEntryId == Guid.Empty)
                return saved;
            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                var loanAgingSpoolEntry = _loanAgingSpoolEntryRepository.Get(loanAgingSpoolEntryId, serviceHeader);
                if (loanAgingSpoolEntry != null && loanAgingSpoolEntry.Status == (int)LoanAgingSpoolEntryStatus.Queued)
                {
                    loanAgingSpoolEntry.Status = (byte)LoanAgingSpoolEntryStatus.Posted;
                    // The status change is committed here on its own, before
                    // PostLoanAgingSpoolEntry reads any balances.
                    saved = dbContextScope.SaveChanges(serviceHeader) > 0;
                }
            }
            return saved;
        }

        #endregion
    }
}
