/*
 * Manages surveys, their question entries and each customer's progress through them, and runs the
 * SMS conversation that carries a survey. Survey and entry methods open a database scope, call a
 * repository, save if needed, and project entities to DTOs. UpdateCustomerSurveyEntriesAsync
 * enrols the customers of the given survey groups by creating rows in SentForActivation status for
 * the survey's entries, then texts those customers the survey's entry question. Incoming replies
 * go through ResolveSurveyMobileOriginatedAnswerAsync. It finds the customer's current session,
 * then activates or expires the customer's rows, or records an answer. It then texts the next
 * question or, after the last entry, the closing remark. Every outgoing message is handed to the
 * text alert service.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.MessagingModule.Aggregates.CustomerSurveyEntryAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.SurveyEntryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    /// <summary>
    /// Lookups open a read-only scope and changes open a writable one. Each scope sits in a using
    /// block, so it is disposed before the method returns. Customer rows move from
    /// SentForActivation to Active when the entry answer matches, or to Expired when it does not.
    /// Active rows become Submitted once answered.
    /// </summary>
    public class SurveyAppService : ISurveyAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<Survey> _surveyRepository;
        private readonly IRepository<SurveyEntry> _surveyEntryRepository;
        private readonly IRepository<CustomerSurveyEntry> _customerSurveyEntryRepository;
        private readonly ISurveyGroupAppService _surveyGroupAppService;
        private readonly ITextAlertAppService _textAlertAppService;
        private readonly IAppCache _appCache;
        /// <summary>
        /// Read for MaxDegreeOfParallelism, which bounds how many survey groups are enrolled at the
        /// same time.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        private readonly ILogger _logger;

        /// <summary>
        /// All nine dependencies are required; a null argument throws ArgumentNullException naming
        /// that parameter.
        /// </summary>
        public SurveyAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<Survey> surveyRepository,
            IRepository<SurveyEntry> surveyEntryRepository,
            IRepository<CustomerSurveyEntry> customerSurveyEntryRepository,
            ISurveyGroupAppService surveyGroupAppService,
            ITextAlertAppService textAlertAppService,
            IAppCache appCache,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions,
            ILogger logger)
        {
            if (dbContextScopeFactory == null) { throw new ArgumentNullException("dbContextScopeFactory"); }
            if (surveyRepository == null) { throw new ArgumentNullException("surveyRepository"); }
            if (surveyEntryRepository == null) { throw new ArgumentNullException("surveyEntryRepository"); }
            if (customerSurveyEntryRepository == null) { throw new ArgumentNullException("customerSurveyEntryRepository"); }
            if (surveyGroupAppService == null) { throw new ArgumentNullException("surveyGroupAppService"); }
            if (textAlertAppService == null) { throw new ArgumentNullException("textAlertAppService"); }
            if (appCache == null) { throw new ArgumentNullException("appCache"); }
            if (serviceBrokerConfigOptions == null) { throw new ArgumentNullException("serviceBrokerConfigOptions"); }
            if (logger == null) { throw new ArgumentNullException("logger"); }
            _dbContextScopeFactory = dbContextScopeFactory;
            _surveyRepository = surveyRepository;
            _surveyEntryRepository = surveyEntryRepository;
            _customerSurveyEntryRepository = customerSurveyEntryRepository;
            _surveyGroupAppService = surveyGroupAppService;
            _textAlertAppService = textAlertAppService;
            _appCache = appCache;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _logger = logger;
        }

        /// <summary>
        /// Builds a new Survey through the factory from the DTO's five fields, adds it, saves, and
        /// projects the entity back to a DTO. A null DTO returns null without touching the
        /// database.
        /// </summary>
        public async Task<SurveyDTO> AddSurveyAsync(SurveyDTO surveyDTO, ServiceHeader serviceHeader)
        {
            if (surveyDTO == null) { return null; }
            using (var scope = _dbContextScopeFactory.Create())
            {
                var survey = SurveyFactory.CreateSurvey(
                    surveyDTO.Description,
                    surveyDTO.EntryQuestion,
                    surveyDTO.EntryAnswer,
                    surveyDTO.ClosingRemark,
                    surveyDTO.EndDate);
                _surveyRepository.Add(survey, serviceHeader);
                await scope.SaveChangesAsync(serviceHeader);
                // Projection runs after SaveChangesAsync, so the returned DTO reflects the
                // entity's state after the save.
                return ((Survey)survey).ProjectedAs<SurveyDTO>();
            }
        }

        /// <summary>
        /// Loads the survey by the DTO's Id and merges a freshly built Survey into it. Only the
        /// fields the factory takes (description, entry question, entry answer, closing remark, end
        /// date) come from the DTO. Returns false for a null DTO or an Id with no stored survey.
        /// </summary>
        public async Task<bool> UpdateSurveyAsync(SurveyDTO surveyDTO, ServiceHeader serviceHeader)
        {
            if (surveyDTO == null) { return false; }
            using (var scope = _dbContextScopeFactory.Create())
            {
                var currentSurvey = await _surveyRepository.GetAsync(surveyDTO.Id, serviceHeader);
                if (currentSurvey != null)
                {
                    var newSurvey = SurveyFactory.CreateSurvey(
                        surveyDTO.Description,
                        surveyDTO.EntryQuestion,
                        surveyDTO.EntryAnswer,
                        surveyDTO.ClosingRemark,
                        surveyDTO.EndDate);
                    _surveyRepository.Merge(currentSurvey, newSurvey, serviceHeader);
                    var result = await scope.SaveChangesAsync(serviceHeader);
                    // Any non-negative save count counts as success, including zero when the merge
                    // changed nothing.
                    return result >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns null for Guid.Empty without querying, and also when no survey has that Id.
        /// </summary>
        public async Task<SurveyDTO> FindSurveyAsync(Guid surveyId, ServiceHeader serviceHeader)
        {
            if (surveyId == Guid.Empty) { return null; }
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var survey = await _surveyRepository.GetAsync(surveyId, serviceHeader);
                if (survey != null)
                {
                    return ((Survey)survey).ProjectedAs<SurveyDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Synchronous twin of FindSurveyAsync. DispatchSurveyEntryQuestion calls it on the
        /// background enrolment path that runs inside Task.Run.
        /// </summary>
        public SurveyDTO FindSurvey(Guid surveyId, ServiceHeader serviceHeader)
        {
            if (surveyId == Guid.Empty) { return null; }
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var survey = _surveyRepository.Get(surveyId, serviceHeader);
                if (survey != null)
                {
                    return ((Survey)survey).ProjectedAs<SurveyDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Filters by date range and text through SurveySpecifications.FullText and returns one
        /// page. PageIndex and PageSize in the result echo the caller's values, while ItemsCount is
        /// the repository's total across all pages.
        /// </summary>
        public async Task<PageCollectionInfo<SurveyDTO>> FindSurveysAsync(
            DateTime startDate,
            DateTime endDate,
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SurveySpecifications.FullText(startDate, endDate, text);
                // SequentialId is the only sort key.
                var sortingDictionary = new List<string>() { "SequentialId" };
                var pageCollectionInfo = await _surveyRepository.AllMatchingPagedAsync(
                    specification,
                    pageIndex,
                    pageSize,
                    sortingDictionary,
                    false,
                    serviceHeader);
                if (pageCollectionInfo != null)
                {
                    var surveyDTOCollection = pageCollectionInfo
                        .PageCollection
                        .ProjectedAsCollection<SurveyDTO>();
                    int itemsCount = pageCollectionInfo.ItemsCount;
                    return new PageCollectionInfo<SurveyDTO>()
                    {
                        PageCollection = surveyDTOCollection,
                        ItemsCount = itemsCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize
                    };
                }
                // Null only when the repository returns no page info at all; an empty page still
                // comes back as a result object.
                return null;
            }
        }

        /// <summary>
        /// Reconciles a survey's stored entries with the supplied list. Stored and supplied entries
        /// are compared with SurveyEntryDTOEqualityComparer. Supplied entries with no stored match
        /// are created, and stored entries with no supplied match are locked rather than deleted.
        /// When the survey has no entries yet, every supplied entry is created.
        /// </summary>
        public async Task<bool> UpdateSurveyEntriesAsync(Guid surveyId, List<SurveyEntryDTO> surveyEntries, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                // FindSurveyEntriesAsync returns null rather than an empty list when nothing is
                // stored, which sends control to the else branch.
                var entries = await FindSurveyEntriesAsync(surveyId, serviceHeader);
                if (entries != null && entries.Any())
                {
                    var source = (entries ?? new List<SurveyEntryDTO>()).Select(c => c);
                    var target = (surveyEntries ?? new List<SurveyEntryDTO>()).Select(c => c);
                    // Example: stored {A, B}, supplied {B, C}. Same is {B}, so differentTarget is
                    // {C} and is added, while differentSource is {A} and gets IsLocked set to
                    // true.
                    var same = source.Intersect(target, new SurveyEntryDTOEqualityComparer());
                    var differentTarget = target.Except(same, new SurveyEntryDTOEqualityComparer());
                    var differentSource = source.Except(same, new SurveyEntryDTOEqualityComparer());
                    foreach (var diffTarget in differentTarget)
                    {
                        // New entries take only Description and IsLocked from the DTO; any Id on
                        // the DTO is not passed to the factory.
                        var surveyEntry = SurveyEntryFactory.CreateSurveyEntry(
                            surveyId,
                            diffTarget.Description,
                            diffTarget.IsLocked);
                        _surveyEntryRepository.Add(surveyEntry, serviceHeader);
                    }
                    foreach (var diffSource in differentSource)
                    {
                        var currentSurveyEntry = await _surveyEntryRepository.GetAsync(diffSource.Id, serviceHeader);
                        if (currentSurveyEntry != null)
                        {
                            currentSurveyEntry.IsLocked = true;
                            // Saves after each lock inside the loop; the SaveChanges after the
                            // branches still writes the entries added above.
                            await scope.SaveChangesAsync(serviceHeader);
                        }
                    }
                }
                else
                {
                    // Every supplied entry is added in list order, with its own IsLocked value.
                    foreach (var entry in surveyEntries)
                    {
                        var surveyEntry = SurveyEntryFactory.CreateSurveyEntry(
                            surveyId,
                            entry.Description,
                            entry.IsLocked);
                        _surveyEntryRepository.Add(surveyEntry, serviceHeader);
                    }
                }
                // The result is true for any non-negative count, so a save with nothing to write
                // still reports success.
                var result = scope.SaveChanges(serviceHeader);
                return result >= 0;
            }
        }

        /// <summary>
        /// Deletes each listed entry that has a non-empty Id and still exists, skipping the rest.
        /// Returns false for a null or empty list, and also when nothing was removed, because
        /// success needs a positive save count.
        /// </summary>
        public async Task<bool> RemoveSurveyEntriesAsync(List<SurveyEntryDTO> surveyEntries, ServiceHeader serviceHeader)
        {
            if (surveyEntries == null || !surveyEntries.Any()) { return false; }
            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var surveyEntry in surveyEntries)
                {
                    if (surveyEntry.Id != Guid.Empty)
                    {
                        var currentSurveyEntry = await _surveyEntryRepository.GetAsync(surveyEntry.Id, serviceHeader);
                        if (currentSurveyEntry != null)
                        {
                            _surveyEntryRepository.Remove(currentSurveyEntry, serviceHeader);
                        }
                    }
                }
                var result = await scope.SaveChangesAsync(serviceHeader);
                return result > 0;
            }
        }

        /// <summary>
        /// Returns null for Guid.Empty without querying, and also when the Id is unknown.
        /// </summary>
        public async Task<SurveyEntryDTO> FindSurveyEntryAsync(Guid surveyEntryId, ServiceHeader serviceHeader)
        {
            if (surveyEntryId == Guid.Empty) { return null; }
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var surveyEntry = await _surveyEntryRepository.GetAsync(surveyEntryId, serviceHeader);
                if (surveyEntry != null)
                {
                    return ((SurveyEntry)surveyEntry).ProjectedAs<SurveyEntryDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Returns all entries of the survey, or null when there are none, so callers test for null
        /// rather than for an empty list.
        /// </summary>
        public async Task<List<SurveyEntryDTO>> FindSurveyEntriesAsync(Guid surveyId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SurveyEntrySpecifications.SurveyId(surveyId);
                var surveyEntries = await _surveyEntryRepository.AllMatchingAsync(specification, serviceHeader);
                return surveyEntries != null && surveyEntries.Any() ? surveyEntries.ProjectedAsCollection<SurveyEntryDTO>() : null;
            }
        }

        /// <summary>
        /// Synchronous counterpart used by UpdateCustomerSurveyEntriesAsync. There the last item of
        /// the returned list decides which customer row is flagged as the final entry.
        /// </summary>
        public List<SurveyEntryDTO> FindSurveyEntries(Guid surveyId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SurveyEntrySpecifications.SurveyId(surveyId);
                var surveyEntries = _surveyEntryRepository.AllMatching(specification, serviceHeader);
                return surveyEntries != null && surveyEntries.Any() ? surveyEntries.ProjectedAsCollection<SurveyEntryDTO>() : null;
            }
        }

        /// <summary>
        /// Paged, text-filtered listing of one survey's entries, sorted by SequentialId, with the
        /// same result shape and null rule as FindSurveysAsync.
        /// </summary>
        public async Task<PageCollectionInfo<SurveyEntryDTO>> FindSurveyEntriesAsync(
            Guid surveyId,
            string text,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = SurveyEntrySpecifications.FullText(surveyId, text);
                var sortingDictionary = new List<string>() { "SequentialId" };
                var pageCollectionInfo = await _surveyEntryRepository.AllMatchingPagedAsync(
                    specification,
                    pageIndex,
                    pageSize,
                    sortingDictionary,
                    false,
                    serviceHeader);
                if (pageCollectionInfo != null)
                {
                    var surveyEntryDTOCollection = pageCollectionInfo
                        .PageCollection
                        .ProjectedAsCollection<SurveyEntryDTO>();
                    int itemsCount = pageCollectionInfo.ItemsCount;
                    return new PageCollectionInfo<SurveyEntryDTO>()
                    {
                        PageCollection = surveyEntryDTOCollection,
                        ItemsCount = itemsCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Pages the customer-level rows of a survey. The text and the numeric
        /// customerSurveyEntryFilter go unchanged into the specification. Unlike the survey and
        /// entry listings, the fifth argument to AllMatchingPagedAsync is true here.
        /// </summary>
        public async Task<PageCollectionInfo<CustomerSurveyEntryDTO>> FindCustomerSurveyEntriesAsync(
            Guid surveyId,
            string text,
            int customerSurveyEntryFilter,
            int pageIndex,
            int pageSize,
            ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerSurveyEntrySpecifications.SurveyId(surveyId, text, customerSurveyEntryFilter);
                var sortingDictionary = new List<string>() { "SequentialId" };
                var pageCollectionInfo = await _customerSurveyEntryRepository.AllMatchingPagedAsync(
                    specification,
                    pageIndex,
                    pageSize,
                    sortingDictionary,
                    true,
                    serviceHeader);
                if (pageCollectionInfo != null)
                {
                    var surveyEntryDTOCollection = pageCollectionInfo
                        .PageCollection
                        .ProjectedAsCollection<CustomerSurveyEntryDTO>();
                    int itemsCount = pageCollectionInfo.ItemsCount;
                    return new PageCollectionInfo<CustomerSurveyEntryDTO>()
                    {
                        PageCollection = surveyEntryDTOCollection,
                        ItemsCount = itemsCount,
                        PageIndex = pageIndex,
                        PageSize = pageSize
                    };
                }
                return null;
            }
        }

        /// <summary>
        /// Enrols the customers of each listed survey group in the survey and sends them its entry
        /// question. Bad input returns false at once. Otherwise the work runs on a thread-pool task
        /// that is awaited through its continuation. Faults are logged there instead of thrown, so
        /// once the first check passes the method returns true whatever happens inside.
        /// </summary>
        public async Task<bool> UpdateCustomerSurveyEntriesAsync(Guid surveyId, List<Guid> surveyGroupIds, ServiceHeader serviceHeader)
        {
            if (surveyId == Guid.Empty || surveyGroupIds == null || !surveyGroupIds.Any()) { return false; }
            await Task.Run(() =>
            {
                List<SurveyEntryDTO> surveyEntryDTOs = FindSurveyEntries(surveyId, serviceHeader);
                // With no entries there is nothing to create; this false is only the inner task's
                // result, which the continuation does not read.
                if (surveyEntryDTOs == null || !surveyEntryDTOs.Any()) { return false; }
                // Shared across all groups and threads, so a customer found in several groups gets
                // one set of entries and one opt-in text. ConcurrentBag allows adds from parallel
                // iterations, and each customer is claimed once in claimedCustomerIds before any
                // rows are created.
                var skipList = new ConcurrentBag<CustomerDTO>();
                // Only key presence matters. TryAdd returns true for the first caller with a given
                // customer Id and false for every later one, across threads and groups.
                var claimedCustomerIds = new ConcurrentDictionary<Guid, byte>();
                var serviceConfigurationSettings = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader);
                // The row created for this last entry gets IsLastEntry set, which later triggers
                // the closing remark once it is answered.
                var lastSurveyEntryDTO = surveyEntryDTOs.LastOrDefault();
                var maxDegreeOfParallelism = serviceConfigurationSettings.MaxDegreeOfParallelism;
                // Each survey group is one iteration. It pages through its own group's customers
                // and opens a separate scope for each page, so no scope is shared between threads.
                Parallel.ForEach(surveyGroupIds, new ParallelOptions() { MaxDegreeOfParallelism = maxDegreeOfParallelism }, line =>
                {
                    var totalItemCount = 0;
                    var pageIndex = 0;
                    // Page size is the last value in the configured PageSizes list.
                    var pageSize = Infrastructure.Crosscutting.Framework.Utils.DefaultSettings.Instance.PageSizes[Infrastructure.Crosscutting.Framework.Utils.DefaultSettings.Instance.PageSizes.Count - 1];
                    // The null and 23 arguments pass unchanged into the group service's customer
                    // filter. Page 0 is fetched here, and the later pages in the loop below.
                    var pageCollectionInfo = _surveyGroupAppService.FindCustomersBySurveyGroupId(line, null, 23, pageIndex, pageSize, serviceHeader);
                    if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null)
                    {
                        totalItemCount = pageCollectionInfo.ItemsCount;
                        // One writable scope per page, saved once after every customer on the page
                        // is staged.
                        using (var scope = _dbContextScopeFactory.Create())
                        {
                            foreach (var customerDTO in pageCollectionInfo.PageCollection)
                            {
                                if (claimedCustomerIds.TryAdd(customerDTO.Id, 0))
                                {
                                    var created = false;
                                    foreach (var surveyEntryDTO in surveyEntryDTOs)
                                    {
                                        // The existing-row query uses only the customer's mobile
                                        // line, not the survey or the entry, so the same query
                                        // runs again for each entry.
                                        var specification = CustomerSurveyEntrySpecifications.PendingActivationOpenOrClosedMSISDN(customerDTO.AddressMobileLine);
                                        var customerSurveyEntries = _customerSurveyEntryRepository.AllMatching(specification, serviceHeader);
                                        if (customerSurveyEntries == null || !customerSurveyEntries.Any())
                                        {
                                            // Example: entries [E1, E2, E3] give this customer up
                                            // to three rows, and only E3's row is marked as the
                                            // last entry.
                                            var customerSurveyEntry = CustomerSurveyEntryFactory.CreateCustomerSurveyEntry(
                                                customerDTO.Id,
                                                surveyEntryDTO.Id,
                                                customerDTO.AddressMobileLine,
                                                (byte)CustomerSurveyEntryStatus.SentForActivation,
                                                null,
                                                surveyEntryDTO.Id.Equals(lastSurveyEntryDTO.Id));
                                            _customerSurveyEntryRepository.Add(customerSurveyEntry, serviceHeader);
                                            created = true;
                                        }
                                    }
                                    // Added to the skip list only when rows were created, so a
                                    // line that already had entries gets no opt-in text.
                                    if (created)
                                    {
                                        skipList.Add(customerDTO);
                                    }
                                }
                            }
                            scope.SaveChanges(serviceHeader);
                        }
                        // Further pages are fetched only when the group's total exceeds one page.
                        if (totalItemCount > pageSize)
                        {
                            pageIndex = pageIndex + 1;
                            // Example with pageSize 100 and 250 customers: page 0 was handled
                            // above, pages 1 (100 <= 250) and 2 (200 <= 250) are fetched here, and
                            // pageIndex 3 ends the loop since 300 > 250.
                            while ((pageSize * pageIndex) <= totalItemCount)
                            {
                                pageCollectionInfo = _surveyGroupAppService.FindCustomersBySurveyGroupId(line, null, 23, pageIndex, pageSize, serviceHeader);
                                // A missing page ends paging for this group; pages already saved
                                // stay saved.
                                if (pageCollectionInfo == null || pageCollectionInfo.PageCollection == null) { break; }
                                using (var scope = _dbContextScopeFactory.Create())
                                {
                                    // Same claim-then-create steps as for page 0.
                                    foreach (var customerDTO in pageCollectionInfo.PageCollection)
                                    {
                                        if (claimedCustomerIds.TryAdd(customerDTO.Id, 0))
                                        {
                                            var created = false;
                                            foreach (var surveyEntryDTO in surveyEntryDTOs)
                                            {
                                                var specification = CustomerSurveyEntrySpecifications.PendingActivationOpenOrClosedMSISDN(customerDTO.AddressMobileLine);
                                                var customerSurveyEntries = _customerSurveyEntryRepository.AllMatching(specification, serviceHeader);
                                                if (customerSurveyEntries == null || !customerSurveyEntries.Any())
                                                {
                                                    var customerSurveyEntry = CustomerSurveyEntryFactory.CreateCustomerSurveyEntry(
                                                        customerDTO.Id,
                                                        surveyEntryDTO.Id,
                                                        customerDTO.AddressMobileLine,
                                                        (byte)CustomerSurveyEntryStatus.SentForActivation,
                                                        null,
                                                        surveyEntryDTO.Id.Equals(lastSurveyEntryDTO.Id));
                                                    _customerSurveyEntryRepository.Add(customerSurveyEntry, serviceHeader);
                                                    created = true;
                                                }
                                            }
                                            if (created)
                                            {
                                                skipList.Add(customerDTO);
                                            }
                                        }
                                    }
                                    scope.SaveChanges(serviceHeader);
                                }
                                pageIndex = pageIndex + 1;
                            }
                        }
                    }
                });

                // ---------------------
                // Projects customer into survey queues
                // ---------------------

                if (skipList.Any())
                {
                    // Runs only after Parallel.ForEach has finished every group. Each customer is
                    // added to the skip list at most once, so each gets at most one entry-question
                    // text from this call.
                    DispatchSurveyEntryQuestion(surveyId, skipList.ToList(), serviceHeader);
                }
                return true;
            }).ContinueWith(t =>
            {
                // A fault anywhere in the enrolment, including one raised in a parallel iteration,
                // arrives here and is logged with its full message. The task from ContinueWith
                // then completes normally, so the await above does not throw.
                if (t.IsFaulted)
                {
                    _logger.LogError(t.Exception.GetFullMessage());
                }
            });
            return true;
        }

        /// <summary>
        /// Finds the conversation state for a phone number given without its leading '+', which is
        /// added for lookup and for the session. Active rows take priority over rows sent for
        /// activation. Within a status, the row with the earliest CreatedDate is chosen. Returns
        /// null for a blank number or when neither status has rows.
        /// </summary>
        public async Task<SurveySessionDTO> FindCustomerSurveySessionAsync(string msisdn, ServiceHeader serviceHeader)
        {
            if (string.IsNullOrWhiteSpace(msisdn)) { return null; }
            var activeCustomerSurveyEntryDTOs = await FindCustomerSurveyEntriesAsync("+" + msisdn, (byte)CustomerSurveyEntryStatus.Active, serviceHeader);
            if (activeCustomerSurveyEntryDTOs != null && activeCustomerSurveyEntryDTOs.Any())
            {
                // When several rows are active, the oldest one is treated as the question now
                // awaiting an answer.
                var activeCustomerSurveyEntryDTO = activeCustomerSurveyEntryDTOs.OrderBy(x => x.CreatedDate).FirstOrDefault();
                return new SurveySessionDTO()
                {
                    MSISDN = "+" + msisdn,
                    IsEntry = false,
                    SurveyId = activeCustomerSurveyEntryDTO.SurveyEntrySurveyId,
                    CustomerId = activeCustomerSurveyEntryDTO.CustomerId,
                    BranchId = activeCustomerSurveyEntryDTO.CustomerBranchId,
                    CustomerSurveyEntryId = activeCustomerSurveyEntryDTO.Id
                };
            }
            var sentForActivationCustomerSurveyEntryDTOs = await FindCustomerSurveyEntriesAsync("+" + msisdn, (byte)CustomerSurveyEntryStatus.SentForActivation, serviceHeader);
            if (sentForActivationCustomerSurveyEntryDTOs != null && sentForActivationCustomerSurveyEntryDTOs.Any())
            {
                var sentForActivationCustomerSurveyEntryDTO = sentForActivationCustomerSurveyEntryDTOs.OrderBy(x => x.CreatedDate).FirstOrDefault();
                return new SurveySessionDTO()
                {
                    MSISDN = "+" + msisdn,
                    IsEntry = true,
                    SurveyId = sentForActivationCustomerSurveyEntryDTO.SurveyEntrySurveyId,
                    CustomerId = sentForActivationCustomerSurveyEntryDTO.CustomerId,
                    BranchId = sentForActivationCustomerSurveyEntryDTO.CustomerBranchId,
                    CustomerSurveyEntryId = sentForActivationCustomerSurveyEntryDTO.Id
                };
            }
            return null;
        }

        /// <summary>
        /// Handles an incoming SMS reply. At the entry stage, a reply equal to the survey's
        /// EntryAnswer, ignoring case, activates all the customer's rows for that survey and sends
        /// the first question. Any other reply expires those rows and stores the reply as their
        /// response. Past the entry stage, the reply is stored on the current row and the next
        /// active entry is sent.
        /// </summary>
        public async Task<bool> ResolveSurveyMobileOriginatedAnswerAsync(string msisdn, string message, ServiceHeader serviceHeader)
        {
            if (string.IsNullOrWhiteSpace(msisdn) || string.IsNullOrWhiteSpace(message)) { return false; }
            var survey = await FindCustomerSurveySessionAsync(msisdn, serviceHeader);
            if (survey != null)
            {
                var surveyDTO = await FindSurveyAsync(survey.SurveyId, serviceHeader);
                if (surveyDTO != null)
                {
                    if (survey.IsEntry)
                    {
                        // Example: with EntryAnswer "YES", the replies "yes" and "Yes" both opt
                        // in, while "yes " with a trailing space does not, since no trimming is
                        // done.
                        if (message.Equals(surveyDTO.EntryAnswer, StringComparison.OrdinalIgnoreCase))
                        {
                            var result = await AcceptCustomerSurveyEntryAsync(survey.SurveyId, survey.CustomerId, serviceHeader);
                            if (result)
                            {
                                // After activation, the earliest-created active row supplies the
                                // text of the first question.
                                var customerSurveyEntryDTOs = await FindCustomerSurveyEntriesAsync("+" + msisdn, (byte)Domain.MainBoundedContext.MessagingModule.Aggregates.CustomerSurveyEntryAgg.CustomerSurveyEntryStatus.Active, serviceHeader);
                                if (customerSurveyEntryDTOs != null && customerSurveyEntryDTOs.Any())
                                {
                                    var customerSurveyEntryDTO = customerSurveyEntryDTOs.OrderBy(x => x.CreatedDate).FirstOrDefault();
                                    var textAlertDTO = new TextAlertDTO()
                                    {
                                        CustomerId = survey.CustomerId,
                                        BranchId = survey.BranchId,
                                        TextMessageOrigin = (int)NetworkCarrier.SafariCom,
                                        TextMessageCatalyst = SystemTransactionCode.CampaignSurvey.GetDescription(),
                                        TextMessageRecipient = survey.MSISDN,
                                        TextMessageBody = customerSurveyEntryDTO.SurveyEntryDescription,
                                        TextMessageCategory = (int)TextMessageCategory.BroadCast,
                                        MessageCategory = (byte)TextMessageVariant.TransactionalMessage,
                                        TextMessagePriority = (int)TextMessagePriority.Immediate
                                    };
                                    var textAlerts = new List<TextAlertDTO>() { textAlertDTO };
                                    _textAlertAppService.AddNewTextAlerts(textAlerts, serviceHeader);
                                }
                            }
                            // True once the reply matched, whether or not activation saved
                            // anything or a question was sent.
                            return true;
                        }
                        else
                        {
                            // Decline path; the result is true only if the save wrote at least one
                            // change.
                            var result = await TerminateCustomerSurveyEntryAsync(survey.SurveyId, survey.CustomerId, message, serviceHeader);
                            return result;
                        }
                    }
                    else
                    {
                        // Moves the current row to Submitted; the closing remark for the last
                        // entry is sent inside that method.
                        var result = await UpdateCustomerSurveyEntryResponseAsync(survey.CustomerSurveyEntryId, message, serviceHeader);
                        if (result)
                        {
                            // Example: active rows for E1, E2 and E3. Answering E1 makes it
                            // Submitted, so E2 is now the earliest active row and its description
                            // is sent. After E3 is answered no active row remains, and no further
                            // question goes out here.
                            var customerSurveyEntryDTOs = await FindCustomerSurveyEntriesAsync("+" + msisdn, (byte)Domain.MainBoundedContext.MessagingModule.Aggregates.CustomerSurveyEntryAgg.CustomerSurveyEntryStatus.Active, serviceHeader);
                            if (customerSurveyEntryDTOs != null && customerSurveyEntryDTOs.Any())
                            {
                                var customerSurveyEntryDTO = customerSurveyEntryDTOs.OrderBy(x => x.CreatedDate).FirstOrDefault();
                                var textAlertDTO = new TextAlertDTO()
                                {
                                    CustomerId = survey.CustomerId,
                                    BranchId = survey.BranchId,
                                    TextMessageOrigin = (int)NetworkCarrier.SafariCom,
                                    TextMessageCatalyst = SystemTransactionCode.CampaignSurvey.GetDescription(),
                                    TextMessageRecipient = survey.MSISDN,
                                    TextMessageBody = customerSurveyEntryDTO.SurveyEntryDescription,
                                    TextMessageCategory = (int)TextMessageCategory.BroadCast,
                                    MessageCategory = (byte)TextMessageVariant.TransactionalMessage,
                                    TextMessagePriority = (int)TextMessagePriority.Immediate
                                };
                                var textAlerts = new List<TextAlertDTO>() { textAlertDTO };
                                _textAlertAppService.AddNewTextAlerts(textAlerts, serviceHeader);
                            }
                        }
                        // True even when the reply was not stored, for instance because the row
                        // was no longer Active.
                        return true;
                    }
                }
                // False when the session points to a survey that cannot be found; the outer false
                // covers a number with no session.
                return false;
            }
            return false;
        }

        /// <summary>
        /// Lookup by number and status; the number must already carry the '+' prefix. Returns null
        /// instead of an empty list.
        /// </summary>
        private async Task<List<CustomerSurveyEntryDTO>> FindCustomerSurveyEntriesAsync(string msisdn, byte status, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = CustomerSurveyEntrySpecifications.WithMSISDNAndStatus(msisdn, status);
                var customerSurveyEntries = await _customerSurveyEntryRepository.AllMatchingAsync(specification, serviceHeader);
                return customerSurveyEntries != null && customerSurveyEntries.Any() ? customerSurveyEntries.ProjectedAsCollection<CustomerSurveyEntryDTO>() : null;
            }
        }

        /// <summary>
        /// Sends the survey's entry question to each listed customer's mobile line in one batch.
        /// Returns false and sends nothing when the survey is missing, its EndDate is before today,
        /// or the list is null or empty.
        /// </summary>
        private bool DispatchSurveyEntryQuestion(Guid surveyId, List<CustomerDTO> customerDTOs, ServiceHeader serviceHeader)
        {
            var survey = FindSurvey(surveyId, serviceHeader);
            // DateTime.Today is midnight on the local clock, so a survey whose EndDate is any time
            // today still counts as open.
            if (survey != null && survey.EndDate >= DateTime.Today)
            {
                if (customerDTOs != null && customerDTOs.Any())
                {
                    List<TextAlertDTO> textAlertDTOs = new List<TextAlertDTO>();
                    foreach (var customerDTO in customerDTOs)
                    {
                        // The recipient is the customer's stored mobile line, and the body is the
                        // survey's EntryQuestion.
                        var textAlertDTO = new TextAlertDTO()
                        {
                            CustomerId = customerDTO.Id,
                            BranchId = customerDTO.BranchId,
                            TextMessageOrigin = (int)NetworkCarrier.SafariCom,
                            TextMessageCatalyst = SystemTransactionCode.CampaignSurvey.GetDescription(),
                            TextMessageRecipient = customerDTO.AddressMobileLine,
                            TextMessageBody = survey.EntryQuestion,
                            TextMessageCategory = (int)TextMessageCategory.BroadCast,
                            MessageCategory = (byte)TextMessageVariant.TransactionalMessage,
                            TextMessagePriority = (int)TextMessagePriority.Immediate
                        };
                        textAlertDTOs.Add(textAlertDTO);
                    }
                    if (textAlertDTOs.Any())
                    {
                        _textAlertAppService.AddNewTextAlerts(textAlertDTOs, serviceHeader);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Stores a reply on one row and moves it from Active to Submitted; a row in any other
        /// status is left unchanged and gives false. When the saved row is flagged as the survey's
        /// last entry, the closing remark is texted after the scope has been disposed.
        /// </summary>
        private async Task<bool> UpdateCustomerSurveyEntryResponseAsync(Guid customerSurveyEntryId, string message, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (customerSurveyEntryId == Guid.Empty) { return result; }
            CustomerSurveyEntryDTO customerSurveyEntryDTO = null;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var customerSurveyEntry = await _customerSurveyEntryRepository.GetAsync(customerSurveyEntryId, serviceHeader);
                if (customerSurveyEntry != null)
                {
                    if (customerSurveyEntry.Status == (byte)CustomerSurveyEntryStatus.Active)
                    {
                        customerSurveyEntry.Status = (byte)CustomerSurveyEntryStatus.Submitted;
                        customerSurveyEntry.Response = message;
                        // Success needs a positive save count, and only then is the DTO for the
                        // closing remark taken.
                        result = scope.SaveChanges(serviceHeader) > 0;
                        if (result)
                        {
                            customerSurveyEntryDTO = ((CustomerSurveyEntry)customerSurveyEntry).ProjectedAs<CustomerSurveyEntryDTO>();
                        }
                    }
                }
            }
            // The closing remark goes to the mobile line on the row's customer, not to the number
            // the reply came from.
            if (customerSurveyEntryDTO != null && customerSurveyEntryDTO.IsLastEntry)
            {
                var textAlertDTO = new TextAlertDTO()
                {
                    CustomerId = customerSurveyEntryDTO.CustomerId,
                    BranchId = customerSurveyEntryDTO.CustomerBranchId,
                    TextMessageOrigin = (int)NetworkCarrier.SafariCom,
                    TextMessageCatalyst = SystemTransactionCode.CampaignSurvey.GetDescription(),
                    TextMessageRecipient = customerSurveyEntryDTO.CustomerAddressMobileLine,
                    TextMessageBody = customerSurveyEntryDTO.SurveyEntrySurveyClosingRemark,
                    TextMessageCategory = (int)TextMessageCategory.BroadCast,
                    MessageCategory = (byte)TextMessageVariant.TransactionalMessage,
                    TextMessagePriority = (int)TextMessagePriority.Immediate
                };
                var textAlerts = new List<TextAlertDTO>() { textAlertDTO };
                _textAlertAppService.AddNewTextAlerts(textAlerts, serviceHeader);
            }
            return result;
        }

        /// <summary>
        /// Expires every row this customer has for this survey and stores the declining reply on
        /// each. Returns false when there were no rows or nothing was saved.
        /// </summary>
        private async Task<bool> TerminateCustomerSurveyEntryAsync(Guid surveyId, Guid customerId, string message, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var specification = CustomerSurveyEntrySpecifications.CustomerIdSurveyId(customerId, surveyId);
                var customerSurveyEntries = await _customerSurveyEntryRepository.AllMatchingAsync(specification, serviceHeader);
                if (customerSurveyEntries != null && customerSurveyEntries.Any())
                {
                    foreach (var customerSurveyEntry in customerSurveyEntries)
                    {
                        customerSurveyEntry.Status = (byte)CustomerSurveyEntryStatus.Expired;
                        customerSurveyEntry.Response = message;
                    }
                }
                var result = await scope.SaveChangesAsync(serviceHeader);
                return result > 0;
            }
        }

        /// <summary>
        /// Sets every row of this customer for this survey to Active, whatever its current status.
        /// Returns false when no row was found or nothing changed.
        /// </summary>
        private async Task<bool> AcceptCustomerSurveyEntryAsync(Guid surveyId, Guid customerId, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var specification = CustomerSurveyEntrySpecifications.CustomerIdSurveyId(customerId, surveyId);
                var customerSurveyEntries = await _customerSurveyEntryRepository.AllMatchingAsync(specification, serviceHeader);
                if (customerSurveyEntries != null && customerSurveyEntries.Any())
                {
                    foreach (var customerSurveyEntry in customerSurveyEntries)
                    {
                        customerSurveyEntry.Status = (byte)CustomerSurveyEntryStatus.Active;
                    }
                }
                var result = await scope.SaveChangesAsync(serviceHeader);
                return result > 0;
            }
        }
    }
}
