/*
 * Creates balance spools and computes per-account monthly balance statistics for them. A spool is
 * saved first. Then, in a background task, one Pending entry per customer account of each given
 * savings or investment product is bulk-inserted, and the entry ids are handed to the broker
 * service. PostCustomerAccountBalanceSpoolEntry is the per-entry step: it moves the entry from
 * Pending to Queued, splits the spool's duration into month ranges and computes those ranges in
 * parallel. It then stores one balance per month on the entry, plus daily constituent rows for
 * some statistics. UnPostCustomerAccountBalanceSpoolEntry reverses a Queued entry to Pending,
 * clears its results and sends it to the broker again. The spool itself is read through a cache
 * keyed by application domain, so posting many entries of one spool reuses a single lookup.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Valrezo.EntityFramework.Interfaces;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg;
using CustomerAccountFactories = Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg.CustomerAccountFactory;
using CustomerAccountBalanceSpoolFactories = Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolAgg.CustomerAccountBalanceSpoolFactory;
using CustomerAccountBalanceSpoolEntryFactories = Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg.CustomerAccountBalanceSpoolEntryFactory;
using CustomerAccountBalanceSpoolEntryConstituentFactories = Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg.CustomerAccountBalanceSpoolEntryConstituentFactory;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Configuration;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.AccountsModule;
using Domain.MainBoundedContext.ValueObjects;
using System.Threading.Tasks;
using LazyCache;
using Application.MainBoundedContext.Services;
namespace Application.MainBoundedContext.AccountsModule.Services
{
    /// <summary>
    /// Stateless apart from its injected services, so concurrent calls share only the repositories,
    /// the cache and the database. Posting works per entry, so callers can run several posts side
    /// by side.
    /// </summary>
    public class CustomerAccountBalanceSpoolAppService : ICustomerAccountBalanceSpoolAppService
    {
        /// <summary>
        /// Opens the unit-of-work scopes: JoinExisting scopes for writes and read-only scopes for
        /// queries. Every repository call here runs inside one of them.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<CustomerAccountBalanceSpool> _customerAccountBalanceSpoolRepository;
        private readonly IRepository<CustomerAccountBalanceSpoolEntry> _customerAccountBalanceSpoolEntryRepository;
        /// <summary>
        /// Holds the per-day balance rows of an entry. They are written by posting and deleted in
        /// bulk by unposting.
        /// </summary>
        private readonly IRepository<CustomerAccountBalanceSpoolEntryConstituent> _customerAccountBalanceSpoolEntryConstituentRepository;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly IJournalEntryAppService _journalEntryAppService;
        /// <summary>
        /// Carries the raw work that bypasses the entity context: the bulk insert of new entries
        /// and the available-balance and book-balance queries for a date.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Receives entry ids with DMLCommand.Update, both after spooling and after an unpost. What
        /// it does with them is outside this class.
        /// </summary>
        private readonly IBrokerService _brokerService;
        /// <summary>
        /// Caches spool DTOs under a key that includes the application domain name, so tenants
        /// sharing the process do not read each other's spools.
        /// </summary>
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;
        /// <summary>
        /// Supplies per-header broker settings. Only MaxDegreeOfParallelism is read, to bound the
        /// parallel month loop in posting.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        #region Constructors

        /// <summary>
        /// Rejects any null dependency with ArgumentNullException naming the parameter. As a
        /// result, no method below ever has to null-check a field.
        /// </summary>
        public CustomerAccountBalanceSpoolAppService(IDbContextScopeFactory dbContextScopeFactory
            , IRepository<CustomerAccountBalanceSpool> customerAccountBalanceSpoolRepository
            , IRepository<CustomerAccountBalanceSpoolEntry> customerAccountBalanceSpoolEntryRepository
            , IRepository<CustomerAccountBalanceSpoolEntryConstituent> customerAccountBalanceSpoolEntryConstituentRepository
            , ICustomerAccountAppService customerAccountAppService
            , IJournalEntryAppService journalEntryAppService
            , ISqlCommandAppService sqlCommandAppService
            , IBrokerService brokerService
            , IServiceBrokerConfigOptions serviceBrokerConfigOptions
            , IAppCache appCache
            , ILogger logger)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (customerAccountBalanceSpoolRepository == null)
                throw new ArgumentNullException("customerAccountBalanceSpoolRepository");

            if (customerAccountBalanceSpoolEntryRepository == null)
                throw new ArgumentNullException("customerAccountBalanceSpoolEntryRepository");

            if (customerAccountBalanceSpoolEntryConstituentRepository == null)
                throw new ArgumentNullException("customerAccountBalanceSpoolEntryConstituentRepository");

            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");

            if (journalEntryAppService == null)
                throw new ArgumentNullException("journalEntryAppService");

            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");

            if (brokerService == null)
                throw new ArgumentNullException("brokerService");

            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");

            if (appCache == null)
                throw new ArgumentNullException("appCache");

            if (logger == null)
                throw new ArgumentNullException("logger");

            _dbContextScopeFactory = dbContextScopeFactory;
            _customerAccountBalanceSpoolRepository = customerAccountBalanceSpoolRepository;
            _customerAccountBalanceSpoolEntryRepository = customerAccountBalanceSpoolEntryRepository;
            _customerAccountBalanceSpoolEntryConstituentRepository = customerAccountBalanceSpoolEntryConstituentRepository;
            _customerAccountAppService = customerAccountAppService;
            _journalEntryAppService = journalEntryAppService;
            _sqlCommandAppService = sqlCommandAppService;
            _brokerService = brokerService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _appCache = appCache;
            _logger = logger;
        }

        #endregion

        #region CustomerAccountBalanceSpool

        /// <summary>
        /// Returns null for a null DTO. Otherwise it saves a new spool and returns its projection,
        /// whose Id is what the spool's entries must carry. Callers such as
        /// SpoolCustomerAccountBalances depend on that Id, which is why they take this return value
        /// rather than reusing the DTO they passed in.
        /// </summary>
        public CustomerAccountBalanceSpoolDTO AddNewCustomerAccountBalanceSpool(CustomerAccountBalanceSpoolDTO customerAccountBalanceSpoolDTO, ServiceHeader serviceHeader)
        {
            if (customerAccountBalanceSpoolDTO == null)
                return null;

            // JoinExisting lets this save take part in a scope the caller already has open,
            // instead of always opening a separate one.
            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                // Start and end dates are packed into a Duration value object for the factory.
                // SplitDateRange later reads them back from the projected DTO to build the month
                // ranges.
                var durationValue = new Duration(customerAccountBalanceSpoolDTO.DurationStartDate, customerAccountBalanceSpoolDTO.DurationEndDate);
                var customerAccountBalanceSpool = CustomerAccountBalanceSpoolFactories.CreateCustomerAccountBalanceSpool(customerAccountBalanceSpoolDTO.PostingPeriodId
                    , customerAccountBalanceSpoolDTO.Statistic
                    , durationValue
                    , customerAccountBalanceSpoolDTO.DateFilter
                    , customerAccountBalanceSpoolDTO.Reference);
                _customerAccountBalanceSpoolRepository.Add(customerAccountBalanceSpool, serviceHeader);
                scope.SaveChanges(serviceHeader);

                // Projected only after SaveChanges, so the DTO reflects the entity as it was
                // persisted.
                return customerAccountBalanceSpool.ProjectedAs<CustomerAccountBalanceSpoolDTO>();
            }
        }

        /// <summary>
        /// Returns false without touching the database when the spool DTO is null or the list is
        /// null or empty. Each input item becomes one Pending entry row, with no check for repeated
        /// account ids. The rows are written with a single bulk insert rather than through the
        /// repository, so no entity is tracked by a context. The result is whatever BulkInsert
        /// reports.
        /// </summary>
        public bool UpdateCustomerAccountBalanceSpoolEntries(CustomerAccountBalanceSpoolDTO customerAccountBalanceSpoolDTO, List<CustomerAccountBalanceSpoolEntryDTO> customerAccountBalanceSpoolEntries, ServiceHeader serviceHeader)
        {
            bool savedChanges = false;
            if (customerAccountBalanceSpoolDTO != null && customerAccountBalanceSpoolEntries != null && customerAccountBalanceSpoolEntries.Any())
            {
                var spoolEntries = new List<CustomerAccountBalanceSpoolEntry>();
                foreach (var customerAccountBalanceSpoolEntry in customerAccountBalanceSpoolEntries)
                {
                    // Only the spool Id and the account id are taken from the inputs. Any other
                    // fields on the incoming entry DTOs are ignored.
                    var spoolEntry = CustomerAccountBalanceSpoolEntryFactories.CreateCustomerAccountBalanceSpoolEntry(customerAccountBalanceSpoolDTO.Id
                        , customerAccountBalanceSpoolEntry.CustomerAccountId);
                    // Pending is the only status MarkCustomerAccountBalanceSpoolEntryPosted
                    // accepts. An entry inserted in any other state could never be posted.
                    spoolEntry.Status = (byte)CustomerAccountBalanceSpoolEntryStatus.Pending;
                    // Uses the calling user's name when the header has one, and otherwise the
                    // spool's CreatedBy. For example, a null ApplicationUserName with a spool
                    // created by user U stamps U on every row.
                    spoolEntry.CreatedBy = serviceHeader.ApplicationUserName ?? customerAccountBalanceSpoolDTO.CreatedBy;
                    spoolEntries.Add(spoolEntry);
                }

                if (spoolEntries.Any())
                {
                    List<CustomerAccountBalanceSpoolEntryBulkCopyDTO> bcpBatchEntries = new List<CustomerAccountBalanceSpoolEntryBulkCopyDTO>();
                    // The insert sits in the finally block. If building a copy row throws midway,
                    // the rows already mapped are still inserted before the exception continues to
                    // the caller.
                    try
                    {
                        using (_dbContextScopeFactory.CreateReadOnly())
                        {
                            spoolEntries.ForEach(p =>
                            {
                                // Id and CreatedDate are copied from the entity as the factory
                                // left them. The bulk path never passes the rows through the
                                // context, which would otherwise fill these in on save.
                                CustomerAccountBalanceSpoolEntryBulkCopyDTO prodAccTypeTarget = new CustomerAccountBalanceSpoolEntryBulkCopyDTO
                                {
                                    Id = p.Id,
                                    CustomerAccountBalanceSpoolId = p.CustomerAccountBalanceSpoolId,
                                    CustomerAccountId = p.CustomerAccountId,
                                    Status = p.Status,
                                    CreatedBy = p.CreatedBy,
                                    CreatedDate = p.CreatedDate
                                };
                                bcpBatchEntries.Add(prodAccTypeTarget);
                            });
                        }
                    }
                    finally
                    {
                        if (bcpBatchEntries.Any())
                        {
                            // The target table name is the configured prefix followed by the
                            // pluralized entry repository name. A prefix P and a plural name N
                            // give table PN, so the bulk copy DTO's properties must match that
                            // table's columns.
                            savedChanges = _sqlCommandAppService.BulkInsert<CustomerAccountBalanceSpoolEntryBulkCopyDTO>(String.Format("{0}{1}", DefaultSettings.Instance.TablePrefix, _customerAccountBalanceSpoolEntryRepository.Pluralize()), bcpBatchEntries, serviceHeader);
                        }
                    }
                }
            }

            return savedChanges;
        }

        /// <summary>
        /// Guid.Empty short-circuits to null without a query. A missing row also yields null, so
        /// callers cannot tell the two cases apart.
        /// </summary>
        public CustomerAccountBalanceSpoolDTO FindCustomerAccountBalanceSpool(Guid customerAccountBalanceSpoolId, ServiceHeader serviceHeader)
        {
            if (customerAccountBalanceSpoolId.Equals(Guid.Empty))
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var customerAccountBalanceSpool = _customerAccountBalanceSpoolRepository.Get(customerAccountBalanceSpoolId, serviceHeader);
                if (customerAccountBalanceSpool != null)
                {
                    return customerAccountBalanceSpool.ProjectedAs<CustomerAccountBalanceSpoolDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// The key joins the application domain name, the literal spool tag and the id in "D"
        /// format, which is 32 hex digits in hyphen-separated groups. GetOrAdd runs the database
        /// lookup only when the key is absent. A cached spool is therefore reused until it expires,
        /// and edits to the spool after the first lookup are not seen by posts that hit the cache.
        /// </summary>
        public CustomerAccountBalanceSpoolDTO FindCachedCustomerAccountBalanceSpool(Guid customerAccountBalanceSpoolId, ServiceHeader serviceHeader)
        {
            var cacheItemKey = string.Format("{0}_CustomerAccountBalanceSpool_{1}", serviceHeader.ApplicationDomainName, customerAccountBalanceSpoolId.ToString("D"));
            var projectionResult = _appCache.GetOrAdd(cacheItemKey, () => FindCustomerAccountBalanceSpool(customerAccountBalanceSpoolId, serviceHeader));
            return projectionResult;
        }

        /// <summary>
        /// Pages spools matching the date range and text through the specification, sorted by
        /// SequentialId. The page is projected to DTOs and returned with the repository's
        /// ItemsCount; a null page from the repository gives a null result.
        /// </summary>
        public PageCollectionInfo<CustomerAccountBalanceSpoolDTO> FindCustomerAccountBalanceSpools(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerAccountBalanceSpoolSpecifications.CustomerAccountBalanceSpoolsWithDateRangeAndFilter(startDate, endDate, text);

                var sortings = new List<String>
                {
                   "SequentialId"
                };
                var pageOfCustomerAccountBalanceSpools = _customerAccountBalanceSpoolRepository.AllMatchingPaged(specification, pageIndex, pageSize, sortings, true, serviceHeader);

                if (pageOfCustomerAccountBalanceSpools != null)
                {
                    var dtos = pageOfCustomerAccountBalanceSpools.PageCollection.ProjectedAsCollection<CustomerAccountBalanceSpoolDTO>();
                    var count = pageOfCustomerAccountBalanceSpools.ItemsCount;

                    return new PageCollectionInfo<CustomerAccountBalanceSpoolDTO>() { PageCollection = dtos, ItemsCount = count };
                }

                return null;
            }
        }

        #endregion

        #region CustomerAccountBalanceSpoolEntry

        /// <summary>
        /// Loads one entry by id as a full DTO. It returns null both for Guid.Empty and for an id
        /// with no row.
        /// </summary>
        public CustomerAccountBalanceSpoolEntryDTO FindCustomerAccountBalanceSpoolEntry(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader)
        {
            if (customerAccountBalanceSpoolEntryId.Equals(Guid.Empty))
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var customerAccountBalanceSpoolEntry = _customerAccountBalanceSpoolEntryRepository.Get(customerAccountBalanceSpoolEntryId, serviceHeader);
                if (customerAccountBalanceSpoolEntry != null)
                {
                    return customerAccountBalanceSpoolEntry.ProjectedAs<CustomerAccountBalanceSpoolEntryDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Projects straight into the summary DTO inside the repository instead of loading the
        /// entity. The summary carries the account, branch and product fields that posting needs to
        /// rebuild a customer account.
        /// </summary>
        public CustomerAccountBalanceSpoolEntrySummaryDTO FindCustomerAccountBalanceSpoolEntrySummary(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader)
        {
            CustomerAccountBalanceSpoolEntrySummaryDTO customerAccountBalanceSpoolEntrySummaryDTO;

            if (customerAccountBalanceSpoolEntryId.Equals(Guid.Empty))
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The read-only scope is disposed before the DTO is returned. The DTO must
                // therefore be complete at this point, with nothing left to load lazily.
                customerAccountBalanceSpoolEntrySummaryDTO = _customerAccountBalanceSpoolEntryRepository.Get<CustomerAccountBalanceSpoolEntrySummaryDTO>(customerAccountBalanceSpoolEntryId, serviceHeader);
            }

            return customerAccountBalanceSpoolEntrySummaryDTO;
        }

        /// <summary>
        /// The page and ItemsCount follow the full filter of spool, status, text and customer
        /// filter. A second count uses only the spool id, so TotalItems covers every entry of the
        /// spool.
        /// </summary>
        public PageCollectionInfo<CustomerAccountBalanceSpoolEntryDTO> FindCustomerAccountBalanceSpoolEntries(Guid customerAccountBalanceSpoolId, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerAccountBalanceSpoolEntrySpecifications.CustomerAccountBalanceSpoolEntryWithCustomerAccountBalanceSpoolId(customerAccountBalanceSpoolId, status, text, customerFilter);

                var sortings = new List<String>
                {
                   "SequentialId"
                };
                var pageOfCustomerAccountBalanceSpoolEntries = _customerAccountBalanceSpoolEntryRepository.AllMatchingPaged(specification, pageIndex, pageSize, sortings, true, serviceHeader);

                if (pageOfCustomerAccountBalanceSpoolEntries != null)
                {
                    var dtos = pageOfCustomerAccountBalanceSpoolEntries.PageCollection.ProjectedAsCollection<CustomerAccountBalanceSpoolEntryDTO>();
                    var count = pageOfCustomerAccountBalanceSpoolEntries.ItemsCount;
                    // This extra query runs on every page request. Dropping it would leave
                    // TotalItems and StatusEntries without a spool-wide total.
                    var totalItemsCount = _customerAccountBalanceSpoolEntryRepository.AllMatchingCount(CustomerAccountBalanceSpoolEntrySpecifications.CustomerAccountBalanceSpoolEntryWithCustomerAccountBalanceSpoolId(customerAccountBalanceSpoolId), serviceHeader);
                    return new PageCollectionInfo<CustomerAccountBalanceSpoolEntryDTO>()
                    {
                        PageCollection = dtos,
                        ItemsCount = count,
                        TotalItems = totalItemsCount,
                        StatusEntries = string.Format("{0}/{1}", count, totalItemsCount)
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns up to pageSize entry summaries chosen by the queueable specification for
        /// daysCap, via the repository's AllMatchingRandom. The repository result is passed through
        /// unchanged, including null.
        /// </summary>
        public PageCollectionInfo<CustomerAccountBalanceSpoolEntrySummaryDTO> FindQueableCustomerAccountBalanceSpoolEntries(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerAccountBalanceSpoolEntrySpecifications.QueableCustomerAccountBalanceSpoolEntries(daysCap);

                var sortings = new List<String>
                {
                    "SequentialId"
                };
                var pageOfCustomerAccountBalanceSpoolEntries = _customerAccountBalanceSpoolEntryRepository.AllMatchingRandom<CustomerAccountBalanceSpoolEntrySummaryDTO>(specification, pageSize, sortings, true, serviceHeader);
                return pageOfCustomerAccountBalanceSpoolEntries;
            }
        }

        /// <summary>
        /// Pages the per-day constituent rows of one entry, sorted by SequentialId. It projects
        /// directly to DTOs in the repository.
        /// </summary>
        public PageCollectionInfo<CustomerAccountBalanceSpoolEntryConstituentDTO> FindCustomerAccountBalanceSpoolEntryConstituents(Guid customerAccountBalanceSpoolEntryId, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerAccountBalanceSpoolEntryConstituentSpecifications.CustomerAccountBalanceSpoolEntryConstituentWithCustomerAccountBalanceSpoolEntryId(customerAccountBalanceSpoolEntryId);

                var sortings = new List<String>
                {
                   "SequentialId"
                };
                var pageOfCustomerAccountBalanceSpoolEntryConstituents = _customerAccountBalanceSpoolEntryConstituentRepository.AllMatchingPaged<CustomerAccountBalanceSpoolEntryConstituentDTO>(specification, pageIndex, pageSize, sortings, true, serviceHeader);
                return pageOfCustomerAccountBalanceSpoolEntryConstituents;
            }
        }

        /// <summary>
        /// Returns true at once; the work runs on a thread-pool task whose outcome the caller never
        /// sees. Inside the task the spool is saved first, and nothing else happens if that returns
        /// null. Accounts are then paged per savings product and then per investment product, with
        /// each page bulk-inserted as Pending entries. The finally block hands the spool's entry
        /// ids to the broker.
        /// </summary>
        public bool SpoolCustomerAccountBalances(CustomerAccountBalanceSpoolDTO customerAccountBalanceSpoolDTO, List<SavingsProductDTO> savingsProductDTOs, List<InvestmentProductDTO> investmentProductDTOs, ServiceHeader serviceHeader)
        {
            var result = Task.Run(() =>
            {
                // Reassigning the captured parameter swaps in the saved projection, so every later
                // step uses the Id the database now holds.
                customerAccountBalanceSpoolDTO = AddNewCustomerAccountBalanceSpool(customerAccountBalanceSpoolDTO, serviceHeader);

                if (customerAccountBalanceSpoolDTO != null)
                {
                    try
                    {
                        // A null savingsProductDTOs or investmentProductDTOs throws here inside
                        // the task. The finally block still queues whatever entries were inserted,
                        // and the continuation logs the fault.
                        foreach (var savingsProductDTO in savingsProductDTOs)
                        {
                            int loopItemsCount = 0;
                            int pageIndex = 0;
                            // Uses the last configured page size for every product. The same
                            // number bounds the ids later selected by
                            // QueueCustomerAccountBalanceSpoolEntries.
                            int pageSize = DefaultSettings.Instance.PageSizes.Last();
                            var customerAccounts = _customerAccountAppService.FindCustomerAccountSummaryDTOsByCustomerAccountTypeTargetProductId(savingsProductDTO.Id, pageIndex, pageSize, serviceHeader);
                            if (customerAccounts != null && customerAccounts.PageCollection != null)
                            {
                                // ItemsCount from the first page drives the paging loop below.
                                // Accounts added to the product while paging runs are not counted.
                                loopItemsCount = customerAccounts.ItemsCount;
                                UpdateCustomerAccountBalanceSpoolEntries(customerAccountBalanceSpoolDTO, customerAccounts.PageCollection, serviceHeader);
                                // Further pages are fetched only when the first one could not hold
                                // every account. With pageSize 100 and 100 accounts, page 0 is the
                                // only request.
                                if (loopItemsCount > pageSize)
                                {
                                    pageIndex++;
                                    // Stops once the next page would start past the count. With
                                    // pageSize 100 and 250 accounts, pages 1 and 2 follow page 0
                                    // and the loop ends at index 3 (300 > 250). With exactly 200
                                    // accounts, page 2 is still requested; its empty list makes
                                    // UpdateCustomerAccountBalanceSpoolEntries return false
                                    // without inserting.
                                    while ((pageSize * pageIndex) <= loopItemsCount)
                                    {
                                        customerAccounts = _customerAccountAppService.FindCustomerAccountSummaryDTOsByCustomerAccountTypeTargetProductId(savingsProductDTO.Id, pageIndex, pageSize, serviceHeader);

                                        // A null page ends paging for this product only. The loop
                                        // then moves on to the next product.
                                        if (customerAccounts == null || customerAccounts.PageCollection == null)
                                            break;

                                        UpdateCustomerAccountBalanceSpoolEntries(customerAccountBalanceSpoolDTO, customerAccounts.PageCollection, serviceHeader);

                                        pageIndex++;
                                    }
                                }
                            }
                        }

                        // Same paging scheme as the savings loop, run after it. A failure in the
                        // savings loop skips investment products entirely and goes straight to the
                        // finally block.
                        foreach (var investmentProductDTO in investmentProductDTOs)
                        {
                            int loopItemsCount = 0;
                            int pageIndex = 0;
                            int pageSize = DefaultSettings.Instance.PageSizes.Last();
                            var customerAccounts = _customerAccountAppService.FindCustomerAccountSummaryDTOsByCustomerAccountTypeTargetProductId(investmentProductDTO.Id, pageIndex, pageSize, serviceHeader);
                            if (customerAccounts != null && customerAccounts.PageCollection != null)
                            {
                                loopItemsCount = customerAccounts.ItemsCount;
                                UpdateCustomerAccountBalanceSpoolEntries(customerAccountBalanceSpoolDTO, customerAccounts.PageCollection, serviceHeader);

                                if (loopItemsCount > pageSize)
                                {
                                    pageIndex++;
                                    while ((pageSize * pageIndex) <= loopItemsCount)
                                    {
                                        customerAccounts = _customerAccountAppService.FindCustomerAccountSummaryDTOsByCustomerAccountTypeTargetProductId(investmentProductDTO.Id, pageIndex, pageSize, serviceHeader);
                                        if (customerAccounts == null || customerAccounts.PageCollection == null)
                                            break;

                                        UpdateCustomerAccountBalanceSpoolEntries(customerAccountBalanceSpoolDTO, customerAccounts.PageCollection, serviceHeader);

                                        pageIndex++;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when a product loop throws, so entries already inserted still
                        // reach the broker. It is skipped only when the spool itself was not
                        // saved.
                        QueueCustomerAccountBalanceSpoolEntries(customerAccountBalanceSpoolDTO, serviceHeader);
                    }
                }
            }).ContinueWith(t =>
            {
                // This continuation observes the task's exception and logs its full message.
                // Without it, a failure in the background work would go unreported.
                if (t.IsFaulted && t.Exception != null)
                    _logger.LogError(t.Exception.GetFullMessage());
            });

            // The result does not reflect whether the spool or any entry was saved. Callers must
            // check progress through the Find methods.
            return true;
        }

        /// <summary>
        /// Posting first claims the entry by moving it from Pending to Queued, and returns false if
        /// that fails, which makes a second post of the same entry a no-op. It then recomputes each
        /// month of the spool's duration for the entry's account in parallel. The finally block
        /// writes the twelve month values and the daily constituent rows in one save. The result is
        /// true only when that save changed something.
        /// </summary>
        public bool PostCustomerAccountBalanceSpoolEntry(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader)
        {
            bool done = false;

            if (MarkCustomerAccountBalanceSpoolEntryPosted(customerAccountBalanceSpoolEntryId, serviceHeader))
            {
                // Re-read after the status change so the summary carries Queued along with the
                // account details. Anything other than Queued means the claim did not stick, and
                // the method stops.
                var customerAccountBalanceSpoolEntrySummaryDTO = FindCustomerAccountBalanceSpoolEntrySummary(customerAccountBalanceSpoolEntryId, serviceHeader);
                if (customerAccountBalanceSpoolEntrySummaryDTO == null || customerAccountBalanceSpoolEntrySummaryDTO.Status != (byte)CustomerAccountBalanceSpoolEntryStatus.Queued)
                    return done;

                // Entries of one spool share this cached lookup, so posting many entries reads the
                // spool once per cache lifetime.
                var customerAccountBalanceSpoolDTO = FindCachedCustomerAccountBalanceSpool(customerAccountBalanceSpoolEntrySummaryDTO.CustomerAccountBalanceSpoolId, serviceHeader);
                if (customerAccountBalanceSpoolDTO == null)
                    return done;

                // A ConcurrentBag because the month ranges run on several threads at once. Each
                // one adds constituent rows here.
                var customerAccountBalanceSpoolEntryConstituentDTOsBag = new ConcurrentBag<CustomerAccountBalanceSpoolEntryConstituentDTO>();
                try
                {
                    // Only the identity, branch and product fields are known from the summary. The
                    // fetch call below receives the DTO before any balance query. The dormancy
                    // case reads CustomerAccountTypeTargetProductOperatingBalance, which this
                    // initializer does not set.
                    var customerAccountDTO = new CustomerAccountDTO()
                    {
                        Id = customerAccountBalanceSpoolEntrySummaryDTO.CustomerAccountId,
                        BranchId = customerAccountBalanceSpoolEntrySummaryDTO.CustomerAccountBranchId,
                        CustomerAccountTypeTargetProductCode = (int)customerAccountBalanceSpoolEntrySummaryDTO.CustomerAccountCustomerAccountTypeTargetProductCode,
                        CustomerAccountTypeTargetProductId = customerAccountBalanceSpoolEntrySummaryDTO.CustomerAccountCustomerAccountTypeTargetProductId,
                        CustomerAccountTypeProductCode = (int)customerAccountBalanceSpoolEntrySummaryDTO.CustomerAccountCustomerAccountTypeProductCode,
                    };
                    _customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader, true);
                    var maxDegreeOfParallelism = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).MaxDegreeOfParallelism;
                    // One iteration per month range from SplitDateRange. Ranges run concurrently
                    // up to the broker's MaxDegreeOfParallelism, and each iteration writes the
                    // summary's month property for its end month.
                    Parallel.ForEach(SplitDateRange(customerAccountBalanceSpoolDTO.DurationStartDate, customerAccountBalanceSpoolDTO.DurationEndDate), new ParallelOptions { MaxDegreeOfParallelism = maxDegreeOfParallelism }, (line) =>
                    {
                        var fromDate = line.Item1;
                        var toDate = line.Item2;
                        // Stays zero for any product code other than Savings or Investment, and
                        // for any path below that does not assign it.
                        decimal balance = decimal.Zero;
                        switch ((CustomerAccountBalanceStatistic)customerAccountBalanceSpoolDTO.Statistic)
                        {
                            // Uses the balance for the day before the range starts. For a range
                            // starting March 1 the query date is the last day of February. Savings
                            // reads the available balance, investment reads the book balance.
                            case CustomerAccountBalanceStatistic.BeginingOfMonth:
                                switch ((ProductCode)customerAccountDTO.CustomerAccountTypeProductCode)
                                {
                                    case ProductCode.Savings:
                                        balance = _sqlCommandAppService.FindCustomerAccountAvailableBalance(customerAccountDTO, fromDate.AddDays(-1), serviceHeader, customerAccountBalanceSpoolDTO.DateFilter);
                                        break;
                                    case ProductCode.Investment:
                                        balance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, 1, fromDate.AddDays(-1), serviceHeader, false, customerAccountBalanceSpoolDTO.DateFilter);
                                        break;
                                }
                                break;
                            // Uses the balance for the range's last day: the month end, or the
                            // spool end date for the final partial month.
                            case CustomerAccountBalanceStatistic.EndOfMonth:
                                switch ((ProductCode)customerAccountDTO.CustomerAccountTypeProductCode)
                                {
                                    case ProductCode.Savings:
                                        balance = _sqlCommandAppService.FindCustomerAccountAvailableBalance(customerAccountDTO, toDate, serviceHeader, customerAccountBalanceSpoolDTO.DateFilter);
                                        break;
                                    case ProductCode.Investment:
                                        balance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, 1, toDate, serviceHeader, false, customerAccountBalanceSpoolDTO.DateFilter);
                                        break;
                                }
                                break;
                            // Writes one constituent row per day with that day's balance. The
                            // month property itself receives zero here, because balance is not
                            // assigned in this branch.
                            case CustomerAccountBalanceStatistic.EndOfDay:
                                foreach (var day in UberUtil.EachDay(fromDate, toDate))
                                {
                                    decimal currentBalance = decimal.Zero;
                                    switch ((ProductCode)customerAccountDTO.CustomerAccountTypeProductCode)
                                    {
                                        case ProductCode.Savings:
                                            currentBalance = _sqlCommandAppService.FindCustomerAccountAvailableBalance(customerAccountDTO, day, serviceHeader, customerAccountBalanceSpoolDTO.DateFilter);
                                            break;
                                        case ProductCode.Investment:
                                            currentBalance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, 1, day, serviceHeader, false, customerAccountBalanceSpoolDTO.DateFilter);
                                            break;
                                    }
                                    customerAccountBalanceSpoolEntryConstituentDTOsBag.Add(new CustomerAccountBalanceSpoolEntryConstituentDTO()
                                    {
                                        CustomerAccountBalanceSpoolEntryId = customerAccountBalanceSpoolEntrySummaryDTO.Id,
                                        Month = day.Month,
                                        Day = day.Day,
                                        Balance = currentBalance
                                    });
                                }
                                break;
                            case CustomerAccountBalanceStatistic.MinDayBalance:
                            case CustomerAccountBalanceStatistic.MaxDayBalance:
                            case CustomerAccountBalanceStatistic.AvgDayBalance:
                            case CustomerAccountBalanceStatistic.DormancyEvaluation:
                            default:
                                // Fetches the account's credit-type general ledger transactions
                                // for the range. With none, no constituent rows are written and
                                // the month stays zero.
                                var result = _journalEntryAppService.FindGeneralLedgerTransactionsByCustomerAccountIdAndDateRange(customerAccountDTO, fromDate, toDate, null, (int)PostingType.Credit, false, serviceHeader);
                                if (result != null && result.PageCollection != null && result.PageCollection.Any())
                                {
                                    var dayBalanceResults = new List<KeyValuePair<int, decimal?>>();
                                    // For each day, takes the running balance of that day's latest
                                    // transaction, ordered by JournalCreatedDate. A day without
                                    // transactions has no value, except day 1, which falls back to
                                    // the balance brought forward. For example, 500 brought
                                    // forward, nothing on the 2nd, and 650 then 700 on the 3rd
                                    // give days 1 to 3 values of 500, none and 700.
                                    foreach (var day in UberUtil.EachDay(fromDate, toDate))
                                    {
                                        decimal? dayBalance = null;
                                        if (result.PageCollection.Any(x => x.JournalCreatedDate.Date == day))
                                        {
                                            dayBalance = result.PageCollection.Where(t => t.JournalCreatedDate.Date == day)
                                                .OrderBy(t => t.JournalCreatedDate)
                                                .Select(t => t.RunningBalance)
                                                .LastOrDefault();
                                        }
                                        // Only day 1 gets the brought-forward fallback. A range
                                        // starting mid-month leaves the days before its first
                                        // transaction without a value.
                                        if (day.Day == 1 && !dayBalance.HasValue)
                                        {
                                            dayBalance = result.BalanceBroughtFoward;
                                        }
                                        var dayBalanceResult = new KeyValuePair<int, decimal?>(day.Day, dayBalance);
                                        dayBalanceResults.Add(dayBalanceResult);
                                         // A constituent row is added even for days without a
                                         // value, so the stored Balance can be null.
                                         customerAccountBalanceSpoolEntryConstituentDTOsBag.Add(new CustomerAccountBalanceSpoolEntryConstituentDTO()
                                        {
                                            CustomerAccountBalanceSpoolEntryId = customerAccountBalanceSpoolEntrySummaryDTO.Id,
                                            Month = day.Month,
                                            Day = dayBalanceResult.Key,
                                            Balance = dayBalanceResult.Value
                                        });
                                    }

                                    // Reduces only the days that have a value. With the values 500
                                    // and 700 from the example, Min gives 500, Max gives 700 and
                                    // Avg gives 600.
                                    switch ((CustomerAccountBalanceStatistic)customerAccountBalanceSpoolDTO.Statistic)
                                    {
                                        case CustomerAccountBalanceStatistic.MinDayBalance:
                                            balance = dayBalanceResults.Where(x => x.Value.HasValue).Select(x => x.Value.Value).Min();
                                            break;
                                        case CustomerAccountBalanceStatistic.MaxDayBalance:
                                            balance = dayBalanceResults.Where(x => x.Value.HasValue).Select(x => x.Value.Value).Max();
                                            break;
                                        case CustomerAccountBalanceStatistic.AvgDayBalance:
                                            balance = dayBalanceResults.Where(x => x.Value.HasValue).Select(x => x.Value.Value).Average();
                                            break;
                                        // Stores the minimum only when it reaches the product's
                                        // operating balance. With a minimum of 500 and an
                                        // operating balance of 1000, the month stays zero.
                                        case CustomerAccountBalanceStatistic.DormancyEvaluation:
                                            if (dayBalanceResults.Where(x => x.Value.HasValue).Select(x => x.Value.Value).Min() >= customerAccountDTO.CustomerAccountTypeTargetProductOperatingBalance)
                                                balance = dayBalanceResults.Where(x => x.Value.HasValue).Select(x => x.Value.Value).Min();
                                            break;
                                    }
                                }
                                break;
                        }

                        // Picks the summary property by the calendar month of toDate. Each range
                        // ends inside its own month, so a duration of up to twelve months fills
                        // distinct properties.
                        switch ((Month)toDate.Month)
                        {
                            case Month.January:
                                customerAccountBalanceSpoolEntrySummaryDTO.January = balance;
                                break;
                            case Month.February:
                                customerAccountBalanceSpoolEntrySummaryDTO.February = balance;
                                break;
                            case Month.March:
                                customerAccountBalanceSpoolEntrySummaryDTO.March = balance;
                                break;
                            case Month.April:
                                customerAccountBalanceSpoolEntrySummaryDTO.April = balance;
                                break;
                            case Month.May:
                                customerAccountBalanceSpoolEntrySummaryDTO.May = balance;
                                break;
                            case Month.June:
                                customerAccountBalanceSpoolEntrySummaryDTO.June = balance;
                                break;
                            case Month.July:
                                customerAccountBalanceSpoolEntrySummaryDTO.July = balance;
                                break;
                            case Month.August:
                                customerAccountBalanceSpoolEntrySummaryDTO.August = balance;
                                break;
                            case Month.September:
                                customerAccountBalanceSpoolEntrySummaryDTO.September = balance;
                                break;
                            case Month.October:
                                customerAccountBalanceSpoolEntrySummaryDTO.October = balance;
                                break;
                            case Month.November:
                                customerAccountBalanceSpoolEntrySummaryDTO.November = balance;
                                break;
                            case Month.December:
                                customerAccountBalanceSpoolEntrySummaryDTO.December = balance;
                                break;
                        }
                    });
                }
                finally
                {
                    // Runs even if the parallel loop throws. Months computed so far and their
                    // constituent rows are saved before the exception propagates, and months that
                    // were not computed keep the values the summary was loaded with.
                    using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                    {
                        // The entity is loaded fresh in this scope and overwritten from the
                        // summary DTO. That DTO is where the parallel iterations left their
                        // results.
                        var customerAccountBalanceSpoolEntry = _customerAccountBalanceSpoolEntryRepository.Get(customerAccountBalanceSpoolEntrySummaryDTO.Id, serviceHeader);
                        customerAccountBalanceSpoolEntry.January = customerAccountBalanceSpoolEntrySummaryDTO.January;
                        customerAccountBalanceSpoolEntry.February = customerAccountBalanceSpoolEntrySummaryDTO.February;
                        customerAccountBalanceSpoolEntry.March = customerAccountBalanceSpoolEntrySummaryDTO.March;
                        customerAccountBalanceSpoolEntry.April = customerAccountBalanceSpoolEntrySummaryDTO.April;
                        customerAccountBalanceSpoolEntry.May = customerAccountBalanceSpoolEntrySummaryDTO.May;
                        customerAccountBalanceSpoolEntry.June = customerAccountBalanceSpoolEntrySummaryDTO.June;
                        customerAccountBalanceSpoolEntry.July = customerAccountBalanceSpoolEntrySummaryDTO.July;
                        customerAccountBalanceSpoolEntry.August = customerAccountBalanceSpoolEntrySummaryDTO.August;
                        customerAccountBalanceSpoolEntry.September = customerAccountBalanceSpoolEntrySummaryDTO.September;
                        customerAccountBalanceSpoolEntry.October = customerAccountBalanceSpoolEntrySummaryDTO.October;
                        customerAccountBalanceSpoolEntry.November = customerAccountBalanceSpoolEntrySummaryDTO.November;
                        customerAccountBalanceSpoolEntry.December = customerAccountBalanceSpoolEntrySummaryDTO.December;

                        // Every bagged row becomes a new constituent. A previous post's rows are
                        // not removed here; UnPostCustomerAccountBalanceSpoolEntry is the path
                        // that deletes them.
                        foreach (var customerAccountBalanceSpoolEntryConstituentDTO in customerAccountBalanceSpoolEntryConstituentDTOsBag)
                        {
                            var customerAccountBalanceSpoolEntryConstituent = CustomerAccountBalanceSpoolEntryConstituentFactories.CreateCustomerAccountBalanceSpoolEntryConstituent(customerAccountBalanceSpoolEntryConstituentDTO.CustomerAccountBalanceSpoolEntryId,
                                                                                                                           customerAccountBalanceSpoolEntryConstituentDTO.Month,
                                                                                                                           customerAccountBalanceSpoolEntryConstituentDTO.Day,
                                                                                                                           customerAccountBalanceSpoolEntryConstituentDTO.Balance);
                            _customerAccountBalanceSpoolEntryConstituentRepository.Add(customerAccountBalanceSpoolEntryConstituent, serviceHeader);
                        }

                        // Month values and constituents go out in this single save. Done is true
                        // when it reports at least one changed row.
                        done = scope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }
            return done;
        }

        /// <summary>
        /// Returns false for Guid.Empty, a missing entry, a non-Queued entry or a save that changes
        /// nothing. Only a successful save sends the entry back to the broker.
        /// </summary>
        public bool UnPostCustomerAccountBalanceSpoolEntry(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader)
        {
            bool done = false;
            if (customerAccountBalanceSpoolEntryId.Equals(Guid.Empty))
                return done;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var customerAccountBalanceSpoolEntry = _customerAccountBalanceSpoolEntryRepository.Get(customerAccountBalanceSpoolEntryId, serviceHeader);
                if (customerAccountBalanceSpoolEntry != null)
                {
                    // Only a Queued entry can be reset. It goes back to Pending with every month
                    // cleared, and is then sent to the broker again to be recomputed. Constituent
                    // rows already saved are removed here.
                    if (customerAccountBalanceSpoolEntry.Status != (byte)CustomerAccountBalanceSpoolEntryStatus.Queued)
                        return done;

                    // The table name is the prefix plus the pluralized constituent repository
                    // name. The entry id is bound as a SqlParameter rather than written into the
                    // SQL text.
                    _customerAccountBalanceSpoolEntryConstituentRepository.DatabaseExecuteSqlCommand(String.Format(@"DELETE {0}{1}
                  WHERE(CustomerAccountBalanceSpoolEntryId = @CustomerAccountBalanceSpoolEntryId)", DefaultSettings.Instance.TablePrefix, _customerAccountBalanceSpoolEntryConstituentRepository.Pluralize()),
                        serviceHeader, new SqlParameter("CustomerAccountBalanceSpoolEntryId", customerAccountBalanceSpoolEntryId));

                    // Pending is what MarkCustomerAccountBalanceSpoolEntryPosted requires, so this
                    // reset is what allows the next post to claim the entry.
                    customerAccountBalanceSpoolEntry.Status = (byte)CustomerAccountBalanceSpoolEntryStatus.Pending;
                    customerAccountBalanceSpoolEntry.January = decimal.Zero;
                    customerAccountBalanceSpoolEntry.February = decimal.Zero;
                    customerAccountBalanceSpoolEntry.March = decimal.Zero;
                    customerAccountBalanceSpoolEntry.April = decimal.Zero;
                    customerAccountBalanceSpoolEntry.May = decimal.Zero;
                    customerAccountBalanceSpoolEntry.June = decimal.Zero;
                    customerAccountBalanceSpoolEntry.July = decimal.Zero;
                    customerAccountBalanceSpoolEntry.August = decimal.Zero;
                    customerAccountBalanceSpoolEntry.September = decimal.Zero;
                    customerAccountBalanceSpoolEntry.October = decimal.Zero;
                    customerAccountBalanceSpoolEntry.November = decimal.Zero;
                    customerAccountBalanceSpoolEntry.December = decimal.Zero;
                    done = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            if (done)
            {
                var customerAccountBalanceSpoolEntryDTO = new CustomerAccountBalanceSpoolEntryDTO
                {
                    Id = customerAccountBalanceSpoolEntryId
                };
                // Sends only the id, with the same Update command the spool's initial queueing
                // uses.
                _brokerService.ProcessCustomerAccountBalanceSpoolEntries(DMLCommand.Update, serviceHeader, customerAccountBalanceSpoolEntryDTO);
            }

            return done;
        }
        #region Helpers

        /// <summary>
        /// Maps a page of account summaries to entry DTOs carrying just the spool and account ids.
        /// It passes them to the public overload, chosen by its list element type, and ignores that
        /// overload's result.
        /// </summary>
        private void UpdateCustomerAccountBalanceSpoolEntries(CustomerAccountBalanceSpoolDTO customerAccountBalanceSpoolDTO, List<CustomerAccountSummaryDTO> customerAccountSummaryDTOs, ServiceHeader serviceHeader)
        {
            var customerAccountBalanceSpoolEntries = new List<CustomerAccountBalanceSpoolEntryDTO>();
            try
            {
                foreach (var customerAccountSummaryDTO in customerAccountSummaryDTOs)
                {
                    customerAccountBalanceSpoolEntries.Add(new CustomerAccountBalanceSpoolEntryDTO()
                    {
                        CustomerAccountBalanceSpoolId = customerAccountBalanceSpoolDTO.Id,
                        CustomerAccountId = customerAccountSummaryDTO.Id
                    });
                }
            }
            finally
            {
                // In a finally block, so if mapping throws partway, the entries mapped so far are
                // still inserted before the exception continues.
                UpdateCustomerAccountBalanceSpoolEntries(customerAccountBalanceSpoolDTO, customerAccountBalanceSpoolEntries, serviceHeader);
            }
        }

        /// <summary>
        /// Selects the spool's entry ids with raw SQL, capped at the last configured page size, and
        /// hands them to the broker in one Update call. Without an ORDER BY, the database decides
        /// which rows fill the cap.
        /// </summary>
        private void QueueCustomerAccountBalanceSpoolEntries(CustomerAccountBalanceSpoolDTO customerAccountBalanceSpoolDTO, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var customerAccountBalanceSpoolEntryIds = _customerAccountBalanceSpoolEntryRepository.DatabaseSqlQuery<Guid>(String.Format(@"SELECT TOP {0} Id
                  FROM {1}{2}
                  WHERE(CustomerAccountBalanceSpoolId = @CustomerAccountBalanceSpoolId)", DefaultSettings.Instance.PageSizes.Last(), DefaultSettings.Instance.TablePrefix, _customerAccountBalanceSpoolEntryRepository.Pluralize()),
                    serviceHeader, new SqlParameter("CustomerAccountBalanceSpoolId", customerAccountBalanceSpoolDTO.Id));
                // An empty result still reaches the broker as an empty array. Only a null result
                // skips the call.
                if (customerAccountBalanceSpoolEntryIds != null)
                {
                    var customerAccountBalanceSpoolEntryDTOs = customerAccountBalanceSpoolEntryIds.Select(l => new CustomerAccountBalanceSpoolEntryDTO() { Id = l });
                    _brokerService.ProcessCustomerAccountBalanceSpoolEntries(DMLCommand.Update, serviceHeader, customerAccountBalanceSpoolEntryDTOs.ToArray());
                }
            }
        }

        /// <summary>
        /// Claims an entry for posting by moving it from Pending to Queued in its own save. It
        /// returns false for Guid.Empty, a missing entry, any other status, or a save with no
        /// changes. A second call for the same entry finds Queued and fails, so each entry is
        /// computed once until it is unposted.
        /// </summary>
        private bool MarkCustomerAccountBalanceSpoolEntryPosted(Guid customerAccountBalanceSpoolEntryId, ServiceHeader serviceHeader)
        {
            bool done = false;
            if (customerAccountBalanceSpoolEntryId.Equals(Guid.Empty))
                return done;

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var customerAccountBalanceSpoolEntry = _customerAccountBalanceSpoolEntryRepository.Get(customerAccountBalanceSpoolEntryId, serviceHeader);
                if (customerAccountBalanceSpoolEntry != null)
                {
                    if (customerAccountBalanceSpoolEntry.Status != (byte)CustomerAccountBalanceSpoolEntryStatus.Pending)
                        return done;

                    customerAccountBalanceSpoolEntry.Status = (byte)CustomerAccountBalanceSpoolEntryStatus.Queued;
                    done = scope.SaveChanges(serviceHeader) > 0;
                }
            }
            return done;
        }

        /// <summary>
        /// Cuts the range into month pieces: the first piece starts at start, each later piece
        /// starts the day after the previous one ends, and each ends at its month's last day or at
        /// end, whichever is earlier. Jan 15 to Mar 10 gives (Jan 15, Jan 31), (Feb 1, Feb 28 or
        /// 29) and (Mar 1, Mar 10). Equal or reversed dates give an empty list, so posting computes
        /// no months.
        /// </summary>
        private static IEnumerable<Tuple<DateTime, DateTime>> SplitDateRange(DateTime start, DateTime end)
        {
            var list = new List<Tuple<DateTime, DateTime>>();
            // Requires start before end. If GetLastDayOfMonth gives Jan 31, then Jan 15 to Feb 1
            // yields only (Jan 15, Jan 31), because the next start of Feb 1 is not before end.
            while (start < end)
            {
                var months = new Tuple<DateTime, DateTime>(start, UberUtil.GetLastDayOfMonth(start) < end ? UberUtil.GetLastDayOfMonth(start) : end);
                list.Add(months);
                start = months.Item2.AddDays(1);
                // Stops right after the piece that reaches end, without needing another comparison
                // of the advanced start.
                if (months.Item2 == end)
                    break;
            }
            return list;
        }

        #endregion

        #endregion

    }
}
