/*
 * Manages bulk message batches and their per-customer entries through a review workflow. A new
 * batch starts Pending/Deferred; auditing moves it to Audited, Amended or Rejected, and
 * authorizing an Audited or Amended batch moves it to Authorized, Amended or Rejected. A group
 * alert request creates a batch at once, then on a background task pages through the customers of
 * each message group and bulk-inserts one entry per customer. An approved authorization starts
 * another background task that pages through the batch entries and hands each page to the text or
 * email alert service. Entries can be added only while the batch is Pending/Deferred or Amended.
 */
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.MessagingModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchAgg;
using Domain.MainBoundedContext.MessagingModule.Aggregates.BulkMessageBatchEntryAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.MessagingModule.Services
{
    /// <summary>
    /// Holds no mutable state of its own: every field is a readonly collaborator set once in the
    /// constructor, and the background tasks below capture this instance together with the caller's
    /// ServiceHeader.
    /// </summary>
    public class BulkMessageBatchAppService : IBulkMessageBatchAppService
    {
        #region Private Fields

        /// <summary>
        /// Each method opens its own scope from this factory around its repository work; write
        /// methods save through that scope, and finders use read-only scopes.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<BulkMessageBatch> _bulkMessageBatchRepository;
        private readonly IRepository<BulkMessageBatchEntry> _bulkMessageBatchEntryRepository;
        private readonly IMessageGroupAppService _messageGroupAppService;
        private readonly ITextAlertAppService _textAlertAppService;
        private readonly IEmailAlertAppService _emailAlertAppService;
        /// <summary>
        /// Used only for the bulk insert of batch entries in UpdateBulkMessageBatchEntries, which
        /// writes rows without going through a scope's SaveChanges.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Backs FindCachedBulkMessageBatch; nothing in this class removes entries from it.
        /// </summary>
        private readonly IAppCache _appCache;
        /// <summary>
        /// Read on each group alert request for MaxDegreeOfParallelism, which caps how many message
        /// groups are expanded at once.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        /// <summary>
        /// Receives the message of any fault from the background tasks, and is the only place those
        /// failures are reported.
        /// </summary>
        private readonly ILogger _logger;

        #endregion Private Fields

        #region Constructor

        public BulkMessageBatchAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<BulkMessageBatch> bulkMessageBatchRepository,
            IRepository<BulkMessageBatchEntry> bulkMessageBatchEntryRepository,
            IMessageGroupAppService messageGroupAppService,
            ITextAlertAppService textAlertAppService,
            IEmailAlertAppService emailAlertAppService,
            ISqlCommandAppService sqlCommandAppService,
            IAppCache appCache,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions,
            ILogger logger)
        {
            // Every dependency is required; a missing one fails construction with an
            // ArgumentNullException that names the parameter, instead of failing later on first
            // use.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (bulkMessageBatchRepository == null) throw new ArgumentNullException("bulkMessageBatchRepository");
            if (bulkMessageBatchEntryRepository == null) throw new ArgumentNullException("bulkMessageBatchEntryRepository");
            if (messageGroupAppService == null) throw new ArgumentNullException("messageGroupAppService");
            if (textAlertAppService == null) throw new ArgumentNullException("textAlertAppService");
            if (emailAlertAppService == null) throw new ArgumentNullException("emailAlertAppService");
            if (sqlCommandAppService == null) throw new ArgumentNullException("sqlCommandAppService");
            if (appCache == null) throw new ArgumentNullException("appCache");
            if (serviceBrokerConfigOptions == null) throw new ArgumentNullException("serviceBrokerConfigOptions");
            if (logger == null) throw new ArgumentNullException("logger");

            _dbContextScopeFactory = dbContextScopeFactory;
            _bulkMessageBatchRepository = bulkMessageBatchRepository;
            _bulkMessageBatchEntryRepository = bulkMessageBatchEntryRepository;
            _messageGroupAppService = messageGroupAppService;
            _textAlertAppService = textAlertAppService;
            _emailAlertAppService = emailAlertAppService;
            _sqlCommandAppService = sqlCommandAppService;
            _appCache = appCache;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _logger = logger;
        }

        #endregion Constructor

        #region IBulkMessageBatchAppService Members

        /// <summary>
        /// Creates and saves a batch from the DTO's branch, type, subject, body, reference and
        /// priority, and returns the saved batch as a DTO. Returns null when the DTO is null. Any
        /// Status the caller sets is ignored.
        /// </summary>
        public BulkMessageBatchDTO AddNewBulkMessageBatch(BulkMessageBatchDTO bulkMessageBatchDTO, ServiceHeader serviceHeader)
        {
            if (bulkMessageBatchDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    var bulkMessageBatch = BulkMessageBatchFactory.CreateBulkMessageBatch(bulkMessageBatchDTO.BranchId, bulkMessageBatchDTO.MessageType, bulkMessageBatchDTO.MessageSubject,
                                                                                            bulkMessageBatchDTO.MessageBody, bulkMessageBatchDTO.Reference, bulkMessageBatchDTO.Priority);
                    // Forced to Pending/Deferred whatever the factory sets, so the batch enters
                    // the workflow in the state that AuditBulkMessageBatch,
                    // AddNewBulkMessageBatchEntry and UpdateBulkMessageBatchEntries accept.
                    bulkMessageBatch.Status = (byte)BatchStatus.PendingDeferred;

                    _bulkMessageBatchRepository.Add(bulkMessageBatch, serviceHeader);

                    // The batch is saved before the DTO is returned, so the group alert methods
                    // can attach entries to its Id right away.
                    dbContextScope.SaveChanges(serviceHeader);

                    return bulkMessageBatch.ProjectedAs<BulkMessageBatchDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false only for a null request. Otherwise it returns true as soon as the
        /// background work is started, so true means the request was accepted, not that any entry
        /// was written.
        /// </summary>
        public bool AddEmailAlertsWithHistory(GroupEmailAlertDTO groupEmailAlertDTO, ServiceHeader serviceHeader)
        {
            if (groupEmailAlertDTO == null)
            {
                return false;
            }
            
            // The batch is created and filled on a thread-pool task that this method does not wait
            // for; exceptions from it reach only the logger in the continuation.
            Task
                .Run(() =>
                {
                    // Insert a new bulk message batch and populate it with the email alert recipients
                    BulkMessageBatchDTO batchDTO = new BulkMessageBatchDTO()
                    {
                        BranchId = groupEmailAlertDTO.BranchId,
                        MessageType = (byte)BulkMessageType.Email,
                        MessageSubject = groupEmailAlertDTO.MailMessageSubject,
                        MessageBody = groupEmailAlertDTO.MailMessageBody,
                        Priority = (byte)Priority.Normal,
                        Reference = $@"Bulk Email Alert to {groupEmailAlertDTO.RecipientDescriptions}"
                    };

                    // Runs on the task, so it opens its own scope. A null result means nothing was
                    // saved, and the task then ends without inserting entries or logging anything.
                    batchDTO = this.AddNewBulkMessageBatch(batchDTO, serviceHeader);

                    if (batchDTO != null)
                    {
                        // Read once per request. It caps how many groups run at the same time;
                        // each group runs its own paging loop and its own inserts.
                        int degreeOfParallelism = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).MaxDegreeOfParallelism;

                        // Recipients is a comma-separated list of message group ids. Guid.Parse
                        // runs while Parallel.ForEach enumerates, so a malformed id throws inside
                        // the task and faults it, leaving the saved batch with whatever entries
                        // were inserted before. A customer in several listed groups gets one entry
                        // per group, because nothing here removes duplicates.
                        Parallel.ForEach(
                            groupEmailAlertDTO.Recipients.Trim().Split(new char[] { ',' }).Select(Guid.Parse),
                            new ParallelOptions() { MaxDegreeOfParallelism = degreeOfParallelism },
                            line =>
                            {
                                int itemsCount = 0;
                                int pageIndex = 0;
                                // Every page of this group is read with the last entry of the
                                // configured page sizes.
                                int customerPageSize = DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1];

                                // Reads the first page of the group's customers with no text
                                // filter and the All customer filter; its ItemsCount drives the
                                // loop below.
                                PageCollectionInfo<CustomerDTO> pageCollectionInfo = _messageGroupAppService
                                    .FindCustomersByMessageGroupId(line, null, (int)CustomerFilter.All, pageIndex, customerPageSize, serviceHeader);

                                if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null)
                                {
                                    itemsCount = pageCollectionInfo.ItemsCount;

                                    // Each page goes to its own bulk insert as soon as it is read.
                                    UpdateBulkMessageBatchEntries(batchDTO.Id, pageCollectionInfo.PageCollection, serviceHeader);

                                    // Further pages are fetched only when the first page could not
                                    // hold every customer.
                                    if (itemsCount > customerPageSize)
                                    {
                                        pageIndex += 1;

                                        // Continues while the page start index (page size ×
                                        // pageIndex) is within ItemsCount. With 250 customers and
                                        // a page size of 100, pages 1 and 2 are read and index 3
                                        // ends the loop (300 > 250). With exactly 200, page 2
                                        // starts at 200 and is still requested; if it holds no
                                        // customers, UpdateBulkMessageBatchEntries inserts nothing
                                        // because of its Any check.
                                        while ((customerPageSize * pageIndex) <= itemsCount)
                                        {
                                            pageCollectionInfo = _messageGroupAppService
                                                .FindCustomersByMessageGroupId(line, null, (int)CustomerFilter.All, pageIndex, customerPageSize, serviceHeader);

                                            // A missing page stops this group early; entries
                                            // already inserted for it stay in the batch.
                                            if (pageCollectionInfo == null || pageCollectionInfo.PageCollection == null)
                                            {
                                                break;
                                            }

                                            UpdateBulkMessageBatchEntries(batchDTO.Id, pageCollectionInfo.PageCollection, serviceHeader);

                                            pageIndex += 1;
                                        }
                                    }
                                }
                            });
                    }
                })
                .ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        // t.Exception is an AggregateException wrapping whatever the task threw,
                        // including the AggregateException that Parallel.ForEach raises when one
                        // of the groups fails.
                        _logger.LogError(t.Exception.GetFullMessage());
                    }
                });

            return true;
        }

        /// <summary>
        /// Same flow as AddEmailAlertsWithHistory, but the batch has the Text type and no subject.
        /// The paging loop below is the same and follows the same rules for malformed ids, missing
        /// pages and repeated customers.
        /// </summary>
        public bool AddTextAlertsWithHistory(GroupTextAlertDTO groupTextAlertDTO, ServiceHeader serviceHeader)
        {
            if (groupTextAlertDTO == null)
            {
                return false;
            }

            Task
                .Run(() =>
                {
                    // Insert a new bulk message batch and populate it with the text alert recipients
                    BulkMessageBatchDTO batchDTO = new BulkMessageBatchDTO()
                    {
                        BranchId = groupTextAlertDTO.BranchId,
                        MessageType = (byte)BulkMessageType.Text,
                        MessageBody = groupTextAlertDTO.TextMessageBody,
                        Priority = (byte)Priority.Normal,
                        Reference = $@"Bulk Text Alert to {groupTextAlertDTO.RecipientDescriptions}"
                    };

                    batchDTO = this.AddNewBulkMessageBatch(batchDTO, serviceHeader);

                    if (batchDTO != null)
                    {
                        int degreeOfParallelism = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).MaxDegreeOfParallelism;

                        Parallel.ForEach(
                            groupTextAlertDTO.Recipients.Trim().Split(new char[] { ',' }).Select(Guid.Parse),
                            new ParallelOptions() { MaxDegreeOfParallelism = degreeOfParallelism },
                            line =>
                            {
                                int itemsCount = 0;
                                int pageIndex = 0;
                                int customerPageSize = DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1];

                                PageCollectionInfo<CustomerDTO> pageCollectionInfo = _messageGroupAppService
                                    .FindCustomersByMessageGroupId(line, null, (int)CustomerFilter.All, pageIndex, customerPageSize, serviceHeader);

                                if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null)
                                {
                                    itemsCount = pageCollectionInfo.ItemsCount;

                                    UpdateBulkMessageBatchEntries(batchDTO.Id, pageCollectionInfo.PageCollection, serviceHeader);

                                    if (itemsCount > customerPageSize)
                                    {
                                        pageIndex += 1;

                                        // Same start-index test as in the email method: with 250
                                        // customers and a page size of 100, pages 1 and 2 are read
                                        // and index 3 ends the loop.
                                        while ((customerPageSize * pageIndex) <= itemsCount)
                                        {
                                            pageCollectionInfo = _messageGroupAppService
                                                .FindCustomersByMessageGroupId(line, null, (int)CustomerFilter.All, pageIndex, customerPageSize, serviceHeader);

                                            if (pageCollectionInfo == null || pageCollectionInfo.PageCollection == null)
                                            {
                                                break;
                                            }

                                            UpdateBulkMessageBatchEntries(batchDTO.Id, pageCollectionInfo.PageCollection, serviceHeader);

                                            pageIndex += 1;
                                        }
                                    }
                                }
                            });
                    }
                })
                .ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        _logger.LogError(t.Exception.GetFullMessage());
                    }
                });

            return true;
        }

        /// <summary>
        /// Applies the audit decision to a batch that is Pending/Deferred or Amended. Approve moves
        /// it to Audited, Confirm to Amended and Reject to Rejected, and each option records the
        /// DTO's audit remarks, the calling user and the time. Returns false for a null DTO, an
        /// option value outside BatchAuthOption, a missing batch or a batch in any other status.
        /// </summary>
        public bool AuditBulkMessageBatch(BulkMessageBatchDTO bulkMessageBatchDTO, int batchAuthOption, ServiceHeader serviceHeader)
        {
            // Enum.IsDefined stops an unknown integer from reaching the switch, where it would
            // match no case and the method would still save and return true.
            if (bulkMessageBatchDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption))
            {
                return false;
            }

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                // Only the DTO's Id is used to load the batch; the status check below uses the
                // stored value, not the caller's.
                BulkMessageBatch bulkMessageBatch = _bulkMessageBatchRepository.Get(bulkMessageBatchDTO.Id, serviceHeader);
                
                if (bulkMessageBatch == null || !bulkMessageBatch.Status.In((byte)BatchStatus.PendingDeferred, (byte)BatchStatus.Amended))
                {
                    return false;
                }

                switch ((BatchAuthOption)batchAuthOption)
                {
                    case BatchAuthOption.Approve:
                        {
                            bulkMessageBatch.Status = (int)BatchStatus.Audited;
                            bulkMessageBatch.AuditRemarks = bulkMessageBatchDTO.AuditRemarks;
                            bulkMessageBatch.AuditedBy = serviceHeader.ApplicationUserName;
                            // DateTime.Now records the server's local time, not UTC.
                            bulkMessageBatch.AuditedDate = DateTime.Now;
                        }
                        break;

                    case BatchAuthOption.Confirm:
                        {
                            // Confirm puts the batch back to Amended. Both this method and
                            // AuthorizeBulkMessageBatch accept that state, so the batch can go
                            // through review again.
                            bulkMessageBatch.Status = (int)BatchStatus.Amended;
                            bulkMessageBatch.AuditRemarks = bulkMessageBatchDTO.AuditRemarks;
                            bulkMessageBatch.AuditedBy = serviceHeader.ApplicationUserName;
                            bulkMessageBatch.AuditedDate = DateTime.Now;
                        }
                        break;

                    case BatchAuthOption.Reject:
                        {
                            bulkMessageBatch.Status = (int)BatchStatus.Rejected;
                            bulkMessageBatch.AuditRemarks = bulkMessageBatchDTO.AuditRemarks;
                            bulkMessageBatch.AuditedBy = serviceHeader.ApplicationUserName;
                            bulkMessageBatch.AuditedDate = DateTime.Now;
                        }
                        break;
                }

                // Any non-negative count counts as success, so a save that changes no rows still
                // returns true.
                int saveChanges = dbContextScope.SaveChanges(serviceHeader);
                return (saveChanges >= 0);
            }
        }

        /// <summary>
        /// Applies the authorization decision to an Audited or Amended batch. Approve moves it to
        /// Authorized, Confirm to Amended and Reject to Rejected, recording remarks, user and time.
        /// Returns false for the same invalid inputs as auditing. Alerts are queued for the batch
        /// entries only after an approval that saved.
        /// </summary>
        public bool AuthorizeBulkMessageBatch(BulkMessageBatchDTO bulkMessageBatchDTO, int batchAuthOption, ServiceHeader serviceHeader)
        {
            if (bulkMessageBatchDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption))
            {
                return false;
            }

            bool saveResult = false;

            using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
            {
                BulkMessageBatch bulkMessageBatch = _bulkMessageBatchRepository.Get(bulkMessageBatchDTO.Id, serviceHeader);
                
                // Amended is accepted here as well, so a batch sent back with Confirm can be
                // authorized without a new audit.
                if (bulkMessageBatch == null || !bulkMessageBatch.Status.In((byte)BatchStatus.Audited, (byte)BatchStatus.Amended))
                {
                    return saveResult;
                }

                switch ((BatchAuthOption)batchAuthOption)
                {
                    case BatchAuthOption.Approve:
                        {
                            bulkMessageBatch.Status = (int)BatchStatus.Authorized;
                            bulkMessageBatch.AuthorizationRemarks = bulkMessageBatchDTO.AuthorizationRemarks;
                            bulkMessageBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                            bulkMessageBatch.AuthorizedDate = DateTime.Now;
                        }
                        break;

                    case BatchAuthOption.Confirm:
                        {
                            bulkMessageBatch.Status = (int)BatchStatus.Amended;
                            bulkMessageBatch.AuthorizationRemarks = bulkMessageBatchDTO.AuthorizationRemarks;
                            bulkMessageBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                            bulkMessageBatch.AuthorizedDate = DateTime.Now;
                        }
                        break;

                    case BatchAuthOption.Reject:
                        {
                            bulkMessageBatch.Status = (int)BatchStatus.Rejected;
                            bulkMessageBatch.AuthorizationRemarks = bulkMessageBatchDTO.AuthorizationRemarks;
                            bulkMessageBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                            bulkMessageBatch.AuthorizedDate = DateTime.Now;
                        }
                        break;
                }

                int saveChanges = dbContextScope.SaveChanges(serviceHeader);
                saveResult = (saveChanges >= 0);

                // Alerts start only after the status change is saved, so no message is queued
                // unless the save reported success.
                if (saveResult && batchAuthOption == (int)BatchAuthOption.Approve)
                {
                    // Without braces, this using covers only the Task.Run statement. Flow is
                    // restored as soon as the task has started, while this method's scope is still
                    // open.
                    using (System.Threading.ExecutionContext.SuppressFlow()) // the task opens its own scopes, not this one's
                    Task
                        .Run(() =>
                        {
                            int itemsCount = 0;
                            int pageIndex = 0;
                            // Uses the last configured page size, the same value the group alert
                            // methods use.
                            int pageSize = DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1];

                            // Reads entries through this class's own finder, which opens a
                            // read-only scope per page. With a null text and the All filter,
                            // ItemsCount covers the whole batch.
                            PageCollectionInfo<BulkMessageBatchEntryDTO> pageCollectionInfo = this
                                .FindBulkMessageBatchEntries(bulkMessageBatchDTO.Id, null, (int)CustomerFilter.All, pageIndex, pageSize, serviceHeader);

                            if (pageCollectionInfo != null && pageCollectionInfo.PageCollection != null)
                            {
                                itemsCount = pageCollectionInfo.ItemsCount;

                                // The channel comes from the MessageType in the caller's DTO, not
                                // from the stored batch. Any value other than Text or Email queues
                                // nothing, but the loop still reads every page.
                                switch ((BulkMessageType)bulkMessageBatchDTO.MessageType)
                                {
                                    case BulkMessageType.Text:
                                        _textAlertAppService.AddNewTextAlerts(pageCollectionInfo.PageCollection, serviceHeader);
                                        break;

                                    case BulkMessageType.Email:
                                        _emailAlertAppService.AddNewEmailAlerts(pageCollectionInfo.PageCollection, serviceHeader);
                                        break;
                                }

                                if (itemsCount > pageSize)
                                {
                                    pageIndex += 1;

                                    // Same start-index test as the group methods: with 1,000
                                    // entries and a page size of 250, pages 1 to 3 follow page 0,
                                    // and page 4 is still requested because its start index equals
                                    // 1,000.
                                    while ((pageSize * pageIndex) <= itemsCount)
                                    {
                                        pageCollectionInfo = this
                                            .FindBulkMessageBatchEntries(bulkMessageBatchDTO.Id, null, (int)CustomerFilter.All, pageIndex, pageSize, serviceHeader);

                                        if (pageCollectionInfo == null || pageCollectionInfo.PageCollection == null)
                                        {
                                            break;
                                        }

                                        switch ((BulkMessageType)bulkMessageBatchDTO.MessageType)
                                        {
                                            case BulkMessageType.Text:
                                                _textAlertAppService.AddNewTextAlerts(pageCollectionInfo.PageCollection, serviceHeader);
                                                break;

                                            case BulkMessageType.Email:
                                                _emailAlertAppService.AddNewEmailAlerts(pageCollectionInfo.PageCollection, serviceHeader);
                                                break;
                                        }

                                        pageIndex += 1;
                                    }
                                }
                            }
                        })
                        .ContinueWith(t =>
                        {
                            if (t.IsFaulted)
                            {
                                // Failures after authorization are only logged; the batch stays
                                // Authorized whatever was queued.
                                _logger.LogError(t.Exception.GetFullMessage());
                            }
                        });
                }
            }

            return saveResult;
        }

        /// <summary>
        /// Adds one customer entry to an existing batch and returns it as a DTO. Returns null when
        /// the DTO is null or the batch does not exist, and throws InvalidOperationException when
        /// the batch is no longer Pending/Deferred or Amended.
        /// </summary>
        public BulkMessageBatchEntryDTO AddNewBulkMessageBatchEntry(BulkMessageBatchEntryDTO bulkMessageBatchEntryDTO, ServiceHeader serviceHeader)
        {
            if (bulkMessageBatchEntryDTO != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    BulkMessageBatch bulkMessageBatch = _bulkMessageBatchRepository.Get(bulkMessageBatchEntryDTO.BulkMessageBatchId, serviceHeader);

                    if (bulkMessageBatch != null)
                    {
                        if (!bulkMessageBatch.Status.In((byte)BatchStatus.PendingDeferred, (byte)BatchStatus.Amended))
                        {
                            throw new InvalidOperationException($"Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{EnumHelper.GetDescription((BatchStatus)bulkMessageBatch.Status)}'.");
                        }

                        // Built from the DTO's nine address fields; unlike the bulk path, no
                        // location longitude or latitude is passed.
                        var address = new Address(bulkMessageBatchEntryDTO.AddressAddressLine1, bulkMessageBatchEntryDTO.AddressAddressLine2, bulkMessageBatchEntryDTO.AddressStreet,
                                                    bulkMessageBatchEntryDTO.AddressPostalCode, bulkMessageBatchEntryDTO.AddressCity, bulkMessageBatchEntryDTO.AddressEmail,
                                                    bulkMessageBatchEntryDTO.AddressLandLine, bulkMessageBatchEntryDTO.AddressMobileLine, bulkMessageBatchEntryDTO.AddressInternet);

                        var bulkMessageBatchEntry = BulkMessageBatchEntryFactory.CreateBulkMessageBatchEntry(bulkMessageBatchEntryDTO.BulkMessageBatchId, bulkMessageBatchEntryDTO.CustomerId, address);

                        _bulkMessageBatchEntryRepository.Add(bulkMessageBatchEntry, serviceHeader);

                        // Unlike the group alert path, this entry is written through the
                        // repository and the scope's save, one row per call.
                        dbContextScope.SaveChanges(serviceHeader);

                        return bulkMessageBatchEntry.ProjectedAs<BulkMessageBatchEntryDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes each listed entry by Id in one save. Empty Ids and Ids with no stored entry are
        /// skipped, so a list of unknown entries still returns true; only a null list returns
        /// false. The batch status is not checked here.
        /// </summary>
        public bool RemoveBulkMessageBatchEntries(List<BulkMessageBatchEntryDTO> bulkMessageBatchEntryDTOs, ServiceHeader serviceHeader)
        {
            if (bulkMessageBatchEntryDTOs != null)
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create())
                {
                    foreach (var entryDTO in bulkMessageBatchEntryDTOs)
                    {
                        Guid bulkMessageBatchEntryId = entryDTO.Id;

                        if (bulkMessageBatchEntryId != Guid.Empty)
                        {
                            BulkMessageBatchEntry bulkMessageBatchEntry = _bulkMessageBatchEntryRepository.Get(bulkMessageBatchEntryId, serviceHeader);

                            if (bulkMessageBatchEntry != null)
                            {
                                _bulkMessageBatchEntryRepository.Remove(bulkMessageBatchEntry, serviceHeader);
                            }
                        }
                    }

                    // A single SaveChanges covers every removal, so the removals are stored
                    // together.
                    int saveChanges = dbContextScope.SaveChanges(serviceHeader);
                    return (saveChanges >= 0);
                }
            }

            return false;
        }

        /// <summary>
        /// Returns one page of batches matching the date range, status and text, projected to DTOs
        /// together with the repository's ItemsCount. Returns null when the repository gives no
        /// page info.
        /// </summary>
        public PageCollectionInfo<BulkMessageBatchDTO> FindBulkMessageBatches(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BulkMessageBatch> bulkMessageBatchSpecification = BulkMessageBatchSpecifications.BulkMessageBatchesWithDateRangeAndStatus(startDate, endDate, status, text);
                List<string> relationships = new List<string> { "SequentialId" };

                PageCollectionInfo<BulkMessageBatch> pageCollectionInfo = _bulkMessageBatchRepository.AllMatchingPaged(
                                                                                bulkMessageBatchSpecification, pageIndex, pageSize, relationships, true, serviceHeader);

                if (pageCollectionInfo != null)
                {
                    List<BulkMessageBatchDTO> bulkMessageBatchDTOs = pageCollectionInfo.PageCollection.ProjectedAsCollection<BulkMessageBatchDTO>();
                    int itemsCount = pageCollectionInfo.ItemsCount;

                    var pageCollectionInfoDTO = new PageCollectionInfo<BulkMessageBatchDTO>()
                    {
                        PageCollection = bulkMessageBatchDTOs,
                        ItemsCount = itemsCount
                    };

                    return pageCollectionInfoDTO;
                }

                return null;
            }
        }

        /// <summary>
        /// An empty Id returns null without opening a scope; a missing batch also gives null.
        /// </summary>
        public BulkMessageBatchDTO FindBulkMessageBatch(Guid bulkMessageBatchId, ServiceHeader serviceHeader)
        {
            if (bulkMessageBatchId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    BulkMessageBatch bulkMessageBatch = _bulkMessageBatchRepository.Get(bulkMessageBatchId, serviceHeader);

                    if (bulkMessageBatch != null)
                    {
                        return bulkMessageBatch.ProjectedAs<BulkMessageBatchDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Same pattern as FindBulkMessageBatch: an empty Id or a missing entry gives null.
        /// </summary>
        public BulkMessageBatchEntryDTO FindBulkMessageBatchEntry(Guid bulkMessageBatchEntryId, ServiceHeader serviceHeader)
        {
            if (bulkMessageBatchEntryId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    BulkMessageBatchEntry bulkMessageBatchEntry = _bulkMessageBatchEntryRepository.Get(bulkMessageBatchEntryId, serviceHeader);

                    if (bulkMessageBatchEntry != null)
                    {
                        return bulkMessageBatchEntry.ProjectedAs<BulkMessageBatchEntryDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// The cache key joins the application domain name with the batch Id in "D" format (32 hex
        /// digits with hyphens), so different ApplicationDomainName values never share an entry.
        /// Nothing in this class removes the key, so a status change made by auditing or
        /// authorizing is not seen here until the cache drops the entry under its own policy.
        /// </summary>
        public BulkMessageBatchDTO FindCachedBulkMessageBatch(Guid bulkMessageBatchId, ServiceHeader serviceHeader)
        {
            return _appCache.GetOrAdd(
                            $@"{serviceHeader.ApplicationDomainName}_BulkMessageBatch_{bulkMessageBatchId.ToString("D")}",
                                () => this.FindBulkMessageBatch(bulkMessageBatchId, serviceHeader));
        }
        
        /// <summary>
        /// Returns one page of the batch's entries filtered by text and customer filter. ItemsCount
        /// comes from the paged query and is what the paging loops in this class stop on.
        /// TotalItems is a second count of every entry in the batch, with no filter. For example, a
        /// 500-entry batch searched with text matching 20 entries gives ItemsCount 20 and
        /// TotalItems 500.
        /// </summary>
        public PageCollectionInfo<BulkMessageBatchEntryDTO> FindBulkMessageBatchEntries(Guid bulkMessageBatchId, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<BulkMessageBatchEntry> bulkMessageBatchEntrySpecification = BulkMessageBatchEntrySpecifications.BulkMessageBatchEntryWithBulkMessageBatchId(bulkMessageBatchId, text, customerFilter);
                List<string> relationships = new List<string> { "SequentialId" };

                PageCollectionInfo<BulkMessageBatchEntry> pageCollectionInfo = _bulkMessageBatchEntryRepository.AllMatchingPaged(
                                                                                    bulkMessageBatchEntrySpecification, pageIndex, pageSize, relationships, true, serviceHeader);

                if (pageCollectionInfo != null)
                {
                    var bulkMessageBatchEntries = pageCollectionInfo.PageCollection.ProjectedAsCollection<BulkMessageBatchEntryDTO>();
                    int itemsCount = pageCollectionInfo.ItemsCount;

                    // Uses the overload that takes only the batch Id, so this count ignores text
                    // and customerFilter.
                    int totalItems = _bulkMessageBatchEntryRepository.AllMatchingCount(
                                                        BulkMessageBatchEntrySpecifications.BulkMessageBatchEntryWithBulkMessageBatchId(bulkMessageBatchId), serviceHeader);

                    var pageCollection = new PageCollectionInfo<BulkMessageBatchEntryDTO>
                    {
                        PageCollection = bulkMessageBatchEntries,
                        ItemsCount = itemsCount,
                        TotalItems = totalItems
                    };

                    return pageCollection;
                }

                return null;
            }
        }
        #endregion IBulkMessageBatchAppService Members

        #region Auxiliary Methods

        /// <summary>
        /// Turns one page of customers into entries of the given batch and writes them with a
        /// single bulk insert instead of through the repository. Returns false for a null or empty
        /// page or a missing batch, otherwise what BulkInsert reports. Throws
        /// InvalidOperationException when the batch is no longer Pending/Deferred or Amended. Runs
        /// concurrently from Parallel.ForEach, with each call opening its own scope.
        /// </summary>
        private bool UpdateBulkMessageBatchEntries(Guid bulkMessageBatchId, List<CustomerDTO> customerDTOs, ServiceHeader serviceHeader)
        {
            bool saveResult = false;

            if (customerDTOs != null)
            {
                // A read-only scope is enough because the rows are written by BulkInsert, not by
                // SaveChanges; the scope serves only the batch lookup.
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    BulkMessageBatch bulkMessageBatch = _bulkMessageBatchRepository.Get(bulkMessageBatchId, serviceHeader);

                    if (bulkMessageBatch != null)
                    {
                        // The status is read again for every page. If the batch leaves these
                        // states while pages are still arriving, the next page throws and the rest
                        // of that group is not inserted.
                        if (!bulkMessageBatch.Status.In((byte)BatchStatus.PendingDeferred, (byte)BatchStatus.Amended))
                        {
                            throw new InvalidOperationException($"Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{EnumHelper.GetDescription((BatchStatus)bulkMessageBatch.Status)}'.");
                        }

                        if (customerDTOs.Any())
                        {
                            var entries = new List<BulkMessageBatchEntry>();

                            foreach (var customerDTO in customerDTOs)
                            {
                                Address address = new Address(customerDTO.AddressAddressLine1, customerDTO.AddressAddressLine2, customerDTO.AddressStreet,
                                                                customerDTO.AddressPostalCode, customerDTO.AddressCity, customerDTO.AddressEmail, customerDTO.AddressLandLine,
                                                                customerDTO.AddressMobileLine, customerDTO.AddressInternet, customerDTO.AddressLocationLongitude, customerDTO.AddressLocationLatitude);

                                // Entries are built through the factory, and the bulk copy rows
                                // below take their Id and CreatedDate from these created entities.
                                var bulkMessageBatchEntry = BulkMessageBatchEntryFactory.CreateBulkMessageBatchEntry(bulkMessageBatch.Id, customerDTO.Id, address);
                                entries.Add(bulkMessageBatchEntry);
                            }

                            if (entries.Any())
                            {
                                var bcpBatchEntries = new List<BulkMessageBatchEntryBulkCopyDTO>();

                                entries.ForEach(e =>
                                {
                                    // Flattens each entity's Address into separate Address_ fields
                                    // of a flat bulk copy row. Only the listed fields are copied,
                                    // and CreatedBy comes from the caller's user name.
                                    var bcpBatchEntry = new BulkMessageBatchEntryBulkCopyDTO
                                    {
                                        Id = e.Id,
                                        BulkMessageBatchId = e.BulkMessageBatchId,
                                        CustomerId = e.CustomerId,

                                        Address_AddressLine1 = e.Address.AddressLine1,
                                        Address_AddressLine2 = e.Address.AddressLine2,
                                        Address_City = e.Address.City,
                                        Address_Email = e.Address.Email,
                                        Address_Internet = e.Address.Internet,
                                        Address_LandLine = e.Address.LandLine,
                                        Address_MobileLine = e.Address.MobileLine,
                                        Address_PostalCode = e.Address.PostalCode,
                                        Address_Street = e.Address.Street,

                                        CreatedBy = serviceHeader.ApplicationUserName,
                                        CreatedDate = e.CreatedDate
                                    };

                                    bcpBatchEntries.Add(bcpBatchEntry);
                                });

                                // The target table name is the configured table prefix followed by
                                // the repository's pluralized entity name. The whole page goes in
                                // one BulkInsert call.
                                saveResult = _sqlCommandAppService.BulkInsert<BulkMessageBatchEntryBulkCopyDTO>($@"{DefaultSettings.Instance.TablePrefix}{_bulkMessageBatchEntryRepository.Pluralize()}",
                                    bcpBatchEntries, serviceHeader);
                            }
                        }
                    }
                }
            }

            return saveResult;
        }

        #endregion Auxiliary Methods
    }
}
