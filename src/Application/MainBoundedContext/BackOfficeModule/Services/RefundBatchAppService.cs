/*
 * Manages refund batches and their entries through creation, editing, audit, authorization, CSV
 * import and per-entry posting to the general ledger. A batch moves from Pending to Audited or
 * Deferred, then to Authorized, Deferred or Processing, and entries may be added or imported only
 * while it is Pending or Deferred (CSV import needs Pending). When a batch is approved at
 * authorization, its entry ids go to the broker service; PostRefundBatchEntry posts one entry by
 * claiming it (Pending to Posting), building journals from the debit account's product and
 * bulk-saving them, or marking it ExceptionRaised when the save reports an exception.
 * UnPostRefundBatchEntry resets such an entry to Pending and queues it again. Refund notifications
 * are flagged as batched or released in the same scope as the entry changes, while imported and
 * edited entries are written by bulk insert rather than through the repository.
 */
#region Using Directives

using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.Services;
using Application.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundBatchEntryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundNotificationAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using Kent.Boogaart.KBCsv;

#endregion

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    ///     RefundBatchAppService
    /// </summary>
    public class RefundBatchAppService : IRefundBatchAppService
    {
        /// <summary>
        /// Source of the unit-of-work scopes used below: write paths call Create and commit with
        /// SaveChanges, and lookups call CreateReadOnly.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Repository for the batch header; status, audit and authorization fields are changed on
        /// entities loaded from it and saved by the surrounding scope.
        /// </summary>
        private readonly IRepository<RefundBatch> _refundBatchRepository;
        /// <summary>
        /// Repository for batch entries, also used for raw SQL (the id query on authorization),
        /// duplicate counting through specifications, and the pluralized table name given to bulk
        /// insert.
        /// </summary>
        private readonly IRepository<RefundBatchEntry> _refundBatchEntryRepository;
        /// <summary>
        /// Used to load refund notifications so their batched flags (IsBatched, BatchNumber,
        /// BatchedBy) can be set or cleared when entries are added or removed.
        /// </summary>
        private readonly IRepository<RefundNotification> _refundNotificationRepository;
        private readonly IRepository<RefundType> _refundTypeRepository;
        /// <summary>
        /// Marks a notification settled before posting and resets that settlement when a failed
        /// entry is queued again.
        /// </summary>
        private readonly IRefundNotificationAppService _refundNotificationAppService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        /// <summary>
        /// Computes refund-type tariffs on the refund amount for savings and deposit postings.
        /// </summary>
        private readonly ICommissionAppService _commissionAppService;
        /// <summary>
        /// Recovers sundry arrears after a successful posting, when the refund type asks for it.
        /// </summary>
        private readonly IRecurringBatchAppService _recurringBatchAppService;
        /// <summary>
        /// Performs the double entries on each journal and bulk-saves the journal list, reporting
        /// the outcome through a callback.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Bulk-inserts entry rows and deletes every entry of a batch, bypassing the entry
        /// repository and its change tracking.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Queues entry ids for posting, both after an approved authorization and after an entry is
        /// reset.
        /// </summary>
        private readonly IBrokerService _brokerService;
        /// <summary>
        /// Supplies the file upload directory that CSV import files must sit under.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;
        /// <summary>
        /// Holds batch DTOs keyed by application domain and batch id for FindCachedRefundBatch.
        /// </summary>
        private readonly IAppCache _appCache;

        /// <summary>
        ///     RefundBatchAppService
        /// </summary>
        /// <param name="dbContextScopeFactory"></param>
        /// <param name="refundBatchRepository"></param>
        /// <param name="refundBatchEntryRepository"></param>
        /// <param name="refundNotificationRepository"></param>
        /// <param name="refundTypeRepository"></param>
        /// <param name="refundNotificationAppService"></param>
        /// <param name="customerAccountAppService"></param>
        /// <param name="commissionAppService"></param>
        /// <param name="recurringBatchAppService"></param>
        /// <param name="journalEntryPostingService"></param>
        /// <param name="sqlCommandAppService"></param>
        /// <param name="brokerService"></param>
        /// <param name="serviceBrokerConfigOptions"></param>
        /// <param name="appCache"></param>
        public RefundBatchAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<RefundBatch> refundBatchRepository, IRepository<RefundBatchEntry> refundBatchEntryRepository,
            IRepository<RefundNotification> refundNotificationRepository,
            IRepository<RefundType> refundTypeRepository,
            IRefundNotificationAppService refundNotificationAppService,
            ICustomerAccountAppService customerAccountAppService, ICommissionAppService commissionAppService,
            IRecurringBatchAppService recurringBatchAppService, IJournalEntryPostingService journalEntryPostingService,
            ISqlCommandAppService sqlCommandAppService,
            IBrokerService brokerService, IServiceBrokerConfigOptions serviceBrokerConfigOptions, IAppCache appCache)
        {
            // Each of the fourteen dependencies is required; a null argument throws
            // ArgumentNullException naming that parameter, and no field is assigned until every
            // check has passed.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException(nameof(dbContextScopeFactory));
            if (refundBatchRepository == null)
                throw new ArgumentNullException(nameof(refundBatchRepository));
            if (refundBatchEntryRepository == null)
                throw new ArgumentNullException(nameof(refundBatchEntryRepository));
            if (refundNotificationRepository == null)
                throw new ArgumentNullException(nameof(refundNotificationRepository));
            if (refundTypeRepository == null)
                throw new ArgumentNullException(nameof(refundTypeRepository));
            if (refundNotificationAppService == null)
                throw new ArgumentNullException(nameof(refundNotificationAppService));
            if (customerAccountAppService == null)
                throw new ArgumentNullException(nameof(customerAccountAppService));
            if (commissionAppService == null)
                throw new ArgumentNullException(nameof(commissionAppService));
            if (recurringBatchAppService == null)
                throw new ArgumentNullException(nameof(recurringBatchAppService));
            if (journalEntryPostingService == null)
                throw new ArgumentNullException(nameof(journalEntryPostingService));
            if (sqlCommandAppService == null)
                throw new ArgumentNullException(nameof(sqlCommandAppService));
            if (brokerService == null)
                throw new ArgumentNullException(nameof(brokerService));
            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException(nameof(serviceBrokerConfigOptions));
            if (appCache == null)
                throw new ArgumentNullException(nameof(appCache));

            _dbContextScopeFactory = dbContextScopeFactory;
            _refundBatchRepository = refundBatchRepository;
            _refundBatchEntryRepository = refundBatchEntryRepository;
            _refundNotificationRepository = refundNotificationRepository;
            _refundTypeRepository = refundTypeRepository;
            _refundNotificationAppService = refundNotificationAppService;
            _customerAccountAppService = customerAccountAppService;
            _commissionAppService = commissionAppService;
            _recurringBatchAppService = recurringBatchAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _sqlCommandAppService = sqlCommandAppService;
            _brokerService = brokerService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
            _appCache = appCache;
        }

        /// <summary>
        ///     AddNewRefundBatch
        /// </summary>
        /// <param name="refundBatchDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public RefundBatchDTO AddNewRefundBatch(RefundBatchDTO refundBatchDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null without opening a scope or touching the database.
            if (refundBatchDTO == null)
                return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                // Only branch, posting period, reference, month and priority are taken from the
                // DTO; any status it carries is ignored, because a new batch always starts as
                // Pending.
                RefundBatch refundBatch = RefundBatchFactory.CreateRefundBatch(refundBatchDTO.BranchId,
                    refundBatchDTO.PostingPeriodId, refundBatchDTO.Reference, refundBatchDTO.Month,
                    refundBatchDTO.Priority);

                refundBatch.Status = (byte)BatchStatus.Pending;
                _refundBatchRepository.Add(refundBatch, serviceHeader);

                // The commit comes before the projection, so a failing save throws and no DTO is
                // returned for a batch that was not stored.
                scope.SaveChanges(serviceHeader);

                return refundBatch.ProjectedAs<RefundBatchDTO>();
            }
        }

        /// <summary>
        ///     UpdateRefundBatch
        /// </summary>
        /// <param name="refundBatchDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool UpdateRefundBatch(RefundBatchDTO refundBatchDTO, ServiceHeader serviceHeader)
        {
            // An empty id is rejected at once, since there is no stored batch to update.
            if (refundBatchDTO == null || refundBatchDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                RefundBatch refundBatch = _refundBatchRepository.Get(refundBatchDTO.Id, serviceHeader);
                // The batch's current status is not checked, so an Audited or Authorized batch
                // edited here drops back to Pending and must go through audit again; only
                // Reference and Priority are copied.
                if (refundBatch != null)
                {
                    // Change state back to pending
                    refundBatch.Status = (byte)BatchStatus.Pending;

                    refundBatch.Reference = refundBatchDTO.Reference;
                    // In an unchecked context the cast to byte keeps only the low eight bits, so a
                    // priority of 300 would be stored as 44.
                    refundBatch.Priority = (byte)refundBatchDTO.Priority;

                    // SaveChanges returning zero still counts as success here, so saving unchanged
                    // values reports true.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        ///     AuditRefundBatch
        /// </summary>
        /// <param name="refundBatchDTO"></param>
        /// <param name="batchAuditOption"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool AuditRefundBatch(RefundBatchDTO refundBatchDTO, int batchAuditOption, ServiceHeader serviceHeader)
        {
            // The option must be a defined BatchAuditOption; an integer outside the enum returns
            // false before any database work.
            if (refundBatchDTO == null || !Enum.IsDefined(typeof(BatchAuditOption), batchAuditOption))
                return false;

            using (IDbContextScope scope = _dbContextScopeFactory.Create())
            {
                RefundBatch refundBatch = _refundBatchRepository.Get(refundBatchDTO.Id, serviceHeader);
                // Only Pending or Deferred batches can be audited; a batch that is already Audited
                // or Authorized returns false and is left unchanged.
                if (refundBatch == null || !refundBatch.Status.In(new[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                    return false;

                // Approve moves the batch to Audited and Defer moves it to Deferred; both record
                // the remarks, the calling user and the server's local time, so a deferred batch
                // keeps its audit trail and can be audited again.
                switch ((BatchAuditOption)batchAuditOption)
                {
                    case BatchAuditOption.Approve:
                        refundBatch.Status = (byte)BatchStatus.Audited;
                        refundBatch.AuditRemarks = refundBatchDTO.AuditRemarks;
                        refundBatch.AuditedBy = serviceHeader.ApplicationUserName;
                        refundBatch.AuditedDate = DateTime.Now;
                        break;
                    case BatchAuditOption.Defer:
                        refundBatch.Status = (byte)BatchStatus.Deferred;
                        refundBatch.AuditRemarks = refundBatchDTO.AuditRemarks;
                        refundBatch.AuditedBy = serviceHeader.ApplicationUserName;
                        refundBatch.AuditedDate = DateTime.Now;
                        break;
                }

                // The same non-negative rule as in the other updates applies: zero affected rows
                // still returns true.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        ///     AuthorizeRefundBatch
        /// </summary>
        /// <param name="refundBatchDTO"></param>
        /// <param name="batchAuthOption"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool AuthorizeRefundBatch(RefundBatchDTO refundBatchDTO, int batchAuthOption, ServiceHeader serviceHeader)
        {
            // result stays false on every early exit, including an undefined option, a missing
            // batch or a wrong status.
            bool result = false;

            if (refundBatchDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption))
                return result;

            // Entries are loaded before the write scope opens. The check looks only at
            // BulkAccountSweep entries that carry a notification id whose status is not Verified;
            // if any exist, it throws and lists their padded serial numbers joined by commas. The
            // check runs for every option, Defer included, and RefundNotification-type entries are
            // not checked here.
            List<RefundBatchEntryDTO> refundBatchEntryDTOs = FindRefundBatchEntries(refundBatchDTO.Id, serviceHeader);
            if (refundBatchEntryDTOs != null)
                if (refundBatchEntryDTOs.Any(x => x.EntryType.In(new[] { (int)RefundBatchEntryType.BulkAccountSweep }) && (x.RefundNotificationId != null && x.RefundNotificationStatus != (int)RefundNotificationStatus.Verified)))
                    throw new InvalidOperationException(string.Format("Sorry, but the batch has notifications that have not been verified: {0}!", string.Join(",", refundBatchEntryDTOs.Where(x => x.EntryType.In(new[] { (int)RefundBatchEntryType.BulkAccountSweep }) && (x.RefundNotificationId != null && x.RefundNotificationStatus != (int)RefundNotificationStatus.Verified)).Select(x => x.PaddedRefundNotificationSerialNumber))));

            using (IDbContextScope scope = _dbContextScopeFactory.Create())
            {
                RefundBatch refundBatch = _refundBatchRepository.Get(refundBatchDTO.Id, serviceHeader);
                // Authorization accepts Audited or Deferred batches, so a batch deferred at audit
                // or at authorization can be authorized directly from Deferred.
                if (refundBatch == null || !refundBatch.Status.In(new[] { (byte)BatchStatus.Audited, (byte)BatchStatus.Deferred }))
                    return result;

                // Approve sets Authorized and Defer sets Deferred. Journalize sets Processing and
                // then calls the Guid overload of RemoveRefundBatchEntries, which deletes every
                // entry of the batch and releases their notifications; that call runs its own
                // SaveChanges before the SaveChanges below records the new status.
                switch ((BatchAuthOption)batchAuthOption)
                {
                    case BatchAuthOption.Approve:
                        refundBatch.Status = (byte)BatchStatus.Authorized;
                        refundBatch.AuthorizationRemarks = refundBatchDTO.AuthorizationRemarks;
                        refundBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        refundBatch.AuthorizedDate = DateTime.Now;
                        break;
                    case BatchAuthOption.Defer:
                        refundBatch.Status = (byte)BatchStatus.Deferred;
                        refundBatch.AuthorizationRemarks = refundBatchDTO.AuthorizationRemarks;
                        refundBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        refundBatch.AuthorizedDate = DateTime.Now;
                        break;
                    case BatchAuthOption.Journalize:
                        refundBatch.Status = (byte)BatchStatus.Processing;
                        refundBatch.AuthorizationRemarks = refundBatchDTO.AuthorizationRemarks;
                        refundBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        refundBatch.AuthorizedDate = DateTime.Now;

                        // Remove the unprocessable entries
                        RemoveRefundBatchEntries(refundBatch.Id, serviceHeader);
                        break;
                }

                result = scope.SaveChanges(serviceHeader) >= 0;

                // Only a successful Approve queues entries; Defer and Journalize never do. The raw
                // query selects entry ids for this batch, capped with TOP at the last value in
                // PageSizes. For example, if that list ends with 500, at most 500 ids are queued
                // by one authorization. The table name is the configured prefix plus the
                // pluralized entity name, and the batch id is passed as a SqlParameter.
                if (result && batchAuthOption == (int)BatchAuthOption.Approve)
                {
                    // Fetch and Post
                    var refundBatchEntryGuids = _refundBatchEntryRepository.DatabaseSqlQuery<Guid>(
                       $@"SELECT TOP {DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1]} Id
                            FROM {DefaultSettings.Instance.TablePrefix}{_refundBatchEntryRepository.Pluralize()}
                            WHERE(RefundBatchId = @RefundBatchId)",
                       serviceHeader, new SqlParameter("RefundBatchId", refundBatchDTO.Id));
                    // Each queued DTO carries only the entry id and the priority from the incoming
                    // DTO rather than from the stored batch; the broker is reached inside the
                    // scope but after the commit above.
                    if (refundBatchEntryGuids != null)
                    {
                        // Select is lazy; ToArray below materializes the DTOs once before handing
                        // them to the broker.
                        IEnumerable<RefundBatchEntryDTO> refundBatchEntries = refundBatchEntryGuids.Select(l => new RefundBatchEntryDTO
                        {
                            Id = l,
                            RefundBatchPriority = refundBatchDTO.Priority
                        });
                        _brokerService.ProcessRefundBatchEntries(DMLCommand.None, serviceHeader, refundBatchEntries.ToArray());
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     AddNewRefundBatchEntry
        /// </summary>
        /// <param name="refundBatchEntryDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public RefundBatchEntryDTO AddNewRefundBatchEntry(RefundBatchEntryDTO refundBatchEntryDTO, ServiceHeader serviceHeader)
        {
            // null is returned whenever the DTO is null, the batch or notification is missing, or
            // the entry type matches neither case below.
            RefundBatchEntryDTO result = null;

            if (refundBatchEntryDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    // The entry's RefundBatchId must name an existing batch; otherwise nothing is
                    // written and null comes back.
                    RefundBatch refundBatch = _refundBatchRepository.Get(refundBatchEntryDTO.RefundBatchId, serviceHeader);
                    if (refundBatch != null)
                    {
                        // Entries may be added only to a Pending or Deferred batch; any other
                        // status throws with the status description in the message.
                        if (!refundBatch.Status.In(new[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                            throw new InvalidOperationException($"Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{EnumHelper.GetDescription((BatchStatus)refundBatch.Status)}'.");

                        // An integer that matches neither case leaves the switch without writing
                        // anything.
                        var entryType = (RefundBatchEntryType)refundBatchEntryDTO.EntryType;
                        switch (entryType)
                        {
                            case RefundBatchEntryType.RefundNotification:
                                // The RefundNotification path needs a notification id that
                                // resolves; if it is null or not found, the method returns null
                                // without an error.
                                if (refundBatchEntryDTO.RefundNotificationId != null)
                                {
                                    RefundNotification refundNotification = _refundNotificationRepository.Get(refundBatchEntryDTO.RefundNotificationId.Value, serviceHeader);
                                    if (refundNotification != null)
                                    {
                                        // The duplicate count uses only the notification id, not
                                        // the batch, so a notification already held by any batch
                                        // is refused with an exception.
                                        if (
                                        _refundBatchEntryRepository.AllMatchingCount(
                                            RefundBatchEntrySpecifications.RefundBatchEntryWithRefundNotificationId(
                                                refundNotification.Id), serviceHeader) != 0)
                                            throw new InvalidOperationException("Sorry, but the selected notification has already been batched!");

                                        // The notification is flagged as batched with the batch
                                        // number taken from the incoming DTO, not from the loaded
                                        // batch; the same SaveChanges commits this flag and the
                                        // new entry together.
                                        refundNotification.IsBatched = true;
                                        refundNotification.BatchNumber = refundBatchEntryDTO.RefundBatchBatchNumber;
                                        refundNotification.BatchedBy = serviceHeader.ApplicationUserName;

                                        // Principal, interest and account ids come from the DTO
                                        // rather than from the notification; the notification's
                                        // own values are read again only at posting time.
                                        RefundBatchEntry refundBatchEntry =
                                        RefundBatchEntryFactory.CreateRefundBatchEntry(refundBatchEntryDTO.RefundBatchId,
                                        refundBatchEntryDTO.EntryType, refundBatchEntryDTO.RefundNotificationId,
                                        refundBatchEntryDTO.RefundTypeId, refundBatchEntryDTO.CustomerId,
                                        refundBatchEntryDTO.DebitCustomerAccountId,
                                        refundBatchEntryDTO.CreditCustomerAccountId, refundBatchEntryDTO.Principal,
                                        refundBatchEntryDTO.Interest, refundBatchEntryDTO.Remarks);

                                        // New entries always start Pending, which is the only
                                        // status MarkRefundBatchEntryPosted will claim.
                                        refundBatchEntry.Status = (byte)RefundBatchEntryStatus.Pending;
                                        _refundBatchEntryRepository.Add(refundBatchEntry, serviceHeader);
                                        scope.SaveChanges(serviceHeader);

                                        result = refundBatchEntry.ProjectedAs<RefundBatchEntryDTO>();
                                    }
                                }
                                break;
                            // For a sweep, any existing entry matching this batch and the same
                            // debit and credit account ids throws, so the same account pair is
                            // entered at most once per batch by this method.
                            case RefundBatchEntryType.BulkAccountSweep:
                                if (
                                _refundBatchEntryRepository.AllMatchingCount(
                                    RefundBatchEntrySpecifications.RefundBatchEntryWithRefundBatchIdAndCustomerAccountId(
                                        refundBatchEntryDTO.RefundBatchId,
                                        refundBatchEntryDTO.DebitCustomerAccountId,
                                        refundBatchEntryDTO.CreditCustomerAccountId), serviceHeader) != 0)
                                    throw new InvalidOperationException("Sorry, but the selected accounts have already been batched!");

                                // A sweep entry is created from the DTO fields as given; no
                                // notification is flagged on this path.
                                RefundBatchEntry refundBatchEntryTwo =
                                RefundBatchEntryFactory.CreateRefundBatchEntry(refundBatchEntryDTO.RefundBatchId,
                                refundBatchEntryDTO.EntryType, refundBatchEntryDTO.RefundNotificationId,
                                refundBatchEntryDTO.RefundTypeId, refundBatchEntryDTO.CustomerId,
                                refundBatchEntryDTO.DebitCustomerAccountId, refundBatchEntryDTO.CreditCustomerAccountId,
                                refundBatchEntryDTO.Principal, refundBatchEntryDTO.Interest, refundBatchEntryDTO.Remarks);

                                refundBatchEntryTwo.Status = (byte)RefundBatchEntryStatus.Pending;
                                _refundBatchEntryRepository.Add(refundBatchEntryTwo, serviceHeader);
                                scope.SaveChanges(serviceHeader);

                                // The projection comes after the commit, so the returned DTO
                                // reflects an entry that was saved.
                                result = refundBatchEntryTwo.ProjectedAs<RefundBatchEntryDTO>();
                                break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        ///     RemoveRefundBatchEntries
        /// </summary>
        /// <param name="refundBatchEntryDTOs"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool RemoveRefundBatchEntries(List<RefundBatchEntryDTO> refundBatchEntryDTOs, ServiceHeader serviceHeader)
        {
            // A null list returns false, while an empty list reaches SaveChanges with nothing to
            // do and returns true.
            if (refundBatchEntryDTOs == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var refundBatchEntryDTO in refundBatchEntryDTOs)
                {
                    // Empty ids and entries that no longer exist are skipped silently, so the rest
                    // of the list is still processed.
                    if (refundBatchEntryDTO.Id != Guid.Empty)
                    {
                        RefundBatchEntry refundBatchEntry = _refundBatchEntryRepository.Get(refundBatchEntryDTO.Id, serviceHeader);
                        if (refundBatchEntry != null)
                        {
                            // Removal does not check the batch's status. When the entry carries a
                            // notification, that notification is released (IsBatched false,
                            // BatchNumber 0, BatchedBy null) so it can be batched again; all
                            // removals and releases share the single SaveChanges at the end.
                            _refundBatchEntryRepository.Remove(refundBatchEntry, serviceHeader);

                            if (refundBatchEntry.RefundNotificationId != null)
                            {
                                RefundNotification refundNotification = _refundNotificationRepository.Get(refundBatchEntry.RefundNotificationId.Value, serviceHeader);
                                if (refundNotification != null)
                                {
                                    refundNotification.IsBatched = false;
                                    refundNotification.BatchNumber = 0;
                                    refundNotification.BatchedBy = null;
                                }
                            }
                        }
                    }
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        ///     RemoveRefundBatchEntries
        /// </summary>
        /// <param name="refundBatchId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool RemoveRefundBatchEntries(Guid refundBatchId, ServiceHeader serviceHeader)
        {
            // Unlike the list overload, a batch with no entries returns false here, because
            // FindRefundBatchEntries yields null for an empty result.
            bool result = false;

            // The DTOs come from a read-only lookup, so each entity is fetched again below inside
            // the write scope before it is removed.
            List<RefundBatchEntryDTO> refundBatchEntryDtoS = FindRefundBatchEntries(refundBatchId, serviceHeader);
            if (refundBatchEntryDtoS != null && refundBatchEntryDtoS.Any())
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    foreach (RefundBatchEntryDTO refundBatchEntryDTO in refundBatchEntryDtoS)
                    {
                        RefundBatchEntry refundBatchEntry = _refundBatchEntryRepository.Get(refundBatchEntryDTO.Id, serviceHeader);
                        if (refundBatchEntry != null)
                        {
                            // Each removed entry's notification is released in the same way as in
                            // the list overload.
                            _refundBatchEntryRepository.Remove(refundBatchEntry, serviceHeader);

                            if (refundBatchEntry.RefundNotificationId != null)
                            {
                                RefundNotification refundNotification = _refundNotificationRepository.Get(refundBatchEntry.RefundNotificationId.Value, serviceHeader);
                                if (refundNotification != null)
                                {
                                    refundNotification.IsBatched = false;
                                    refundNotification.BatchNumber = 0;
                                    refundNotification.BatchedBy = null;
                                }
                            }
                        }
                    }

                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return result;
        }

        /// <summary>
        ///     UpdateRefundBatchEntry
        /// </summary>
        /// <param name="refundBatchEntryDTO"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool UpdateRefundBatchEntry(RefundBatchEntryDTO refundBatchEntryDTO, ServiceHeader serviceHeader)
        {
            // Only the Status field of an existing entry is changed here.
            if (refundBatchEntryDTO == null || refundBatchEntryDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                RefundBatchEntry refundBatchEntry = _refundBatchEntryRepository.Get(refundBatchEntryDTO.Id, serviceHeader);
                // Status can only move forward: the stored value must be strictly lower than the
                // new one. A stored 1 with an incoming 3 is updated; a stored 3 with an incoming
                // 1, or the same value, returns false without saving.
                if (refundBatchEntry != null && refundBatchEntry.Status < refundBatchEntryDTO.Status)
                {
                    refundBatchEntry.Status = (byte)refundBatchEntryDTO.Status;

                    return scope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        ///     UpdateRefundBatchEntries
        /// </summary>
        /// <param name="refundBatchId"></param>
        /// <param name="refundBatchEntries"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool UpdateRefundBatchEntries(Guid refundBatchId, List<RefundBatchEntryDTO> refundBatchEntries, ServiceHeader serviceHeader)
        {
            // An empty batch id returns false without touching the database.
            var result = false;

            if (refundBatchId != Guid.Empty)
            {
                // New entities are collected here and never added to the repository; they are
                // written by bulk insert after the scope commits the notification flags.
                var refundBatchEntryList = new List<RefundBatchEntry>();
                using (IDbContextScope scope = _dbContextScopeFactory.Create())
                {
                    RefundBatch refundBatch = _refundBatchRepository.Get(refundBatchId, serviceHeader);
                    if (refundBatch != null)
                    {
                        // Same status rule as in AddNewRefundBatchEntry: only Pending or Deferred
                        // batches accept entries.
                        if (!refundBatch.Status.In(new[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                            throw new InvalidOperationException($"Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{EnumHelper.GetDescription((BatchStatus)refundBatch.Status)}'.");

                        // If the batch already has entries, only incoming items not already
                        // present are added; otherwise every incoming item is a candidate.
                        // Existing entries that are missing from the incoming list are never
                        // removed here.
                        List<RefundBatchEntryDTO> existingBatchEntryDtoS = FindRefundBatchEntries(refundBatchId, serviceHeader);
                        if (existingBatchEntryDtoS != null && existingBatchEntryDtoS.Any())
                        {
                            IEnumerable<RefundBatchEntryDTO> existing = existingBatchEntryDtoS?.Select(c => c) ?? new List<RefundBatchEntryDTO>();
                            // A null incoming list becomes an empty sequence in this branch, so no
                            // additions are made.
                            IEnumerable<RefundBatchEntryDTO> modified = refundBatchEntries?.Select(c => c) ?? new List<RefundBatchEntryDTO>();

                            // Intersect finds the existing entries that the comparer treats as
                            // equal to incoming ones, and Except then leaves the incoming items
                            // that have no such match: the additions.
                            IEnumerable<RefundBatchEntryDTO> intersect = existing.Intersect(modified, new RefundBatchEntryDTOEqualityComparer());
                            IEnumerable<RefundBatchEntryDTO> nonIntersect = modified.Except(intersect, new RefundBatchEntryDTOEqualityComparer()); // Additions
                            if (nonIntersect != null && nonIntersect.Any())
                            {
                                var refundBatchEntryListInner = new List<RefundBatchEntry>();

                                foreach (RefundBatchEntryDTO item in nonIntersect)
                                {
                                    // Only RefundNotification-type items are kept; sweep items are
                                    // dropped silently on this path. A kept item needs a
                                    // notification id, no stored entry in any batch for that
                                    // notification, and no earlier item in this call with the same
                                    // id. For example, two incoming items for one notification
                                    // produce a single entry.
                                    if (item.EntryType.In(new[] { (int)RefundBatchEntryType.RefundNotification }))
                                        if (item.RefundNotificationId != null && 
                                        _refundBatchEntryRepository.AllMatchingCount(RefundBatchEntrySpecifications.RefundBatchEntryWithRefundNotificationId(item.RefundNotificationId.Value), serviceHeader) == 0 && 
                                        !refundBatchEntryListInner.Any(x => x.RefundNotificationId == item.RefundNotificationId))
                                        {
                                            // Create new refundBatchEntry
                                            RefundBatchEntry refundBatchEntry = 
                                            RefundBatchEntryFactory.CreateRefundBatchEntry(refundBatchId, item.EntryType, item.RefundNotificationId, item.RefundTypeId,
                                            item.CustomerId, item.DebitCustomerAccountId, item.CreditCustomerAccountId, item.Principal, item.Interest, item.Remarks);

                                            refundBatchEntry.Status = (byte)RefundBatchEntryStatus.Pending;
                                            refundBatchEntryListInner.Add(refundBatchEntry);
                                        }
                                }

                                // Notifications for the new entries are flagged with the loaded
                                // batch's own BatchNumber, unlike AddNewRefundBatchEntry, which
                                // takes the number from the DTO.
                                if (refundBatchEntryListInner.Any())
                                {
                                    foreach (RefundBatchEntry item in refundBatchEntryListInner)
                                    {
                                        // The entity's EntryType is compared as a byte here, while
                                        // the DTO check above compares ints.
                                        if (item.EntryType.In(new[] { (byte)RefundBatchEntryType.RefundNotification }))
                                            if (item.RefundNotificationId != null)
                                            {
                                                RefundNotification refundNotification = _refundNotificationRepository.Get(item.RefundNotificationId.Value, serviceHeader);
                                                if (refundNotification != null)
                                                {
                                                    refundNotification.IsBatched = true;
                                                    refundNotification.BatchNumber = refundBatch.BatchNumber;
                                                    refundNotification.BatchedBy = serviceHeader.ApplicationUserName;
                                                }
                                            }
                                    }

                                    // Entries reach the outer list only after their notifications
                                    // have been flagged in this scope.
                                    refundBatchEntryList.AddRange(refundBatchEntryListInner);
                                }
                            }
                        }
                        else
                        {
                            // A batch with no entries yet takes the same filtering rules, applied
                            // to every incoming item instead of only the additions.
                            var refundBatchEntryListInner = new List<RefundBatchEntry>();

                            foreach (RefundBatchEntryDTO item in refundBatchEntries)
                            {
                                if (item.EntryType.In(new[] { (int)RefundBatchEntryType.RefundNotification }))
                                    if (item.RefundNotificationId != null && 
                                    _refundBatchEntryRepository.AllMatchingCount(RefundBatchEntrySpecifications.RefundBatchEntryWithRefundNotificationId(item.RefundNotificationId.Value), serviceHeader) == 0 && 
                                    !refundBatchEntryListInner.Any(x => x.RefundNotificationId == item.RefundNotificationId))
                                    {
                                        // Create new refundBatchEntry
                                        RefundBatchEntry refundBatchEntry = 
                                        RefundBatchEntryFactory.CreateRefundBatchEntry(refundBatchId, item.EntryType, item.RefundNotificationId, item.RefundTypeId,
                                        item.CustomerId, item.DebitCustomerAccountId, item.CreditCustomerAccountId, item.Principal, item.Interest, item.Remarks);

                                        refundBatchEntry.Status = (byte)RefundBatchEntryStatus.Pending;
                                        refundBatchEntryListInner.Add(refundBatchEntry);
                                    }
                            }

                            if (refundBatchEntryListInner.Any())
                            {
                                // Each notification is flagged as batched under the loaded batch's
                                // number.
                                foreach (RefundBatchEntry refundBatchEntry in refundBatchEntryListInner)
                                {
                                    if (refundBatchEntry.EntryType.In(new[] { (byte)RefundBatchEntryType.RefundNotification }))
                                        if (refundBatchEntry.RefundNotificationId != null)
                                        {
                                            RefundNotification refundNotification = _refundNotificationRepository.Get(refundBatchEntry.RefundNotificationId.Value, serviceHeader);
                                            if (refundNotification != null)
                                            {
                                                refundNotification.IsBatched = true;
                                                refundNotification.BatchNumber = refundBatch.BatchNumber;
                                                refundNotification.BatchedBy = serviceHeader.ApplicationUserName;
                                            }
                                        }
                                }

                                // These entries are likewise bulk-inserted after the commit below.
                                refundBatchEntryList.AddRange(refundBatchEntryListInner);
                            }
                        }
                    }

                    // This SaveChanges commits only the notification flags, since the new entities
                    // are not tracked by the scope.
                    result = scope.SaveChanges(serviceHeader) >= 0;
                }

                // Commit entries
                if (result)
                {
                    // The entries are written only after the flags commit, as a separate
                    // operation, so the result returned is that of the bulk insert; if no
                    // additions survived the filters, BulkInsert is called with an empty list.
                    var bcpBatchEntries = new List<RefundBatchEntryBulkCopyDTO>();
                    refundBatchEntryList.ForEach(c =>
                    {
                        // Each entity is copied field by field into the bulk-copy shape; CreatedBy
                        // comes from the header, while CreatedDate comes from the entity.
                        var refundBatchEntryBulkCopyDTO = new RefundBatchEntryBulkCopyDTO
                        {
                            Id = c.Id,
                            RefundBatchId = c.RefundBatchId,
                            EntryType = c.EntryType,
                            RefundNotificationId = c.RefundNotificationId,
                            RefundTypeId = c.RefundTypeId,
                            CustomerId = c.CustomerId,
                            DebitCustomerAccountId = c.DebitCustomerAccountId,
                            CreditCustomerAccountId = c.CreditCustomerAccountId,
                            Principal = c.Principal,
                            Interest = c.Interest,
                            Remarks = c.Remarks,
                            Status = c.Status,
                            CreatedBy = serviceHeader.ApplicationUserName,
                            CreatedDate = c.CreatedDate,
                        };

                        bcpBatchEntries.Add(refundBatchEntryBulkCopyDTO);
                    });
                    // The target table name is the configured prefix plus the pluralized entity
                    // name, the same name used by the id query in AuthorizeRefundBatch.
                    result = _sqlCommandAppService.BulkInsert($"{DefaultSettings.Instance.TablePrefix}{_refundBatchEntryRepository.Pluralize()}", bcpBatchEntries, serviceHeader);
                }
            }

            return result;
        }

        /// <summary>
        ///     PostRefundBatchEntry
        /// </summary>
        /// <param name="refundBatchEntryId"></param>
        /// <param name="moduleNavigationItemCode"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool PostRefundBatchEntry(Guid refundBatchEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            // false is returned when the entry cannot be claimed, its batch is missing, its
            // accounts do not resolve, or the journals save no rows.
            var result = false;

            // The claim moves the entry from Pending to Posting and succeeds only if a row was
            // saved, so a repeated call for an entry that is no longer Pending does nothing.
            if (MarkRefundBatchEntryPosted(refundBatchEntryId, serviceHeader))
            {
                // The entry is read again after the claim and must now show Posting before any
                // journal is built.
                RefundBatchEntryDTO refundBatchEntryDTO = FindRefundBatchEntry(refundBatchEntryId, serviceHeader);
                if (refundBatchEntryDTO == null || refundBatchEntryDTO.Status != (byte)RefundBatchEntryStatus.Posting)
                    return result;

                // The batch comes from the cache, so its values are those of the first lookup
                // under this domain and id.
                RefundBatchDTO refundBatchDTO = FindCachedRefundBatch(refundBatchEntryDTO.RefundBatchId, serviceHeader);
                if (refundBatchDTO == null)
                    return result;

                // Journals are recorded under the name of the batch's authorizer when one is set;
                // otherwise the caller's name is kept.
                serviceHeader.ApplicationUserName = refundBatchDTO.AuthorizedBy ?? serviceHeader.ApplicationUserName;

                // The batch's branch is the default owning branch; a notification's refund type
                // can change it below.
                var transactionOwnershipBranchId = refundBatchDTO.BranchId;

                // These stay at null, false and zero when neither case fills them, and the
                // accounts check below then stops posting.
                Guid? refundTypeId = null;
                var refundTypeRecoverSundryArrearages = false;
                decimal principal = 0;
                decimal interest = 0;
                decimal totalValue = 0;

                CustomerAccountDTO debitCustomerAccountDTO = null;
                CustomerAccountDTO creditCustomerAccountDTO = null;

                // Entry types other than the two cases leave both accounts null, so nothing is
                // posted.
                var refundBatchEntryType = (RefundBatchEntryType)refundBatchEntryDTO.EntryType;
                switch (refundBatchEntryType)
                {
                    case RefundBatchEntryType.RefundNotification:
                        // A notification entry must first be marked settled; its accounts,
                        // amounts, refund type and ownership are then read from the notification,
                        // not from the entry.
                        if (refundBatchEntryDTO.RefundNotificationId != null && _refundNotificationAppService.MarkRefundNotificationSettled(refundBatchEntryDTO, serviceHeader))
                        {
                            RefundNotificationDTO refundNotificationDTO = _refundNotificationAppService.FindRefundNotification(refundBatchEntryDTO.RefundNotificationId.Value, serviceHeader);
                            if (refundNotificationDTO != null)
                            {
                                debitCustomerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(refundNotificationDTO.DebitCustomerAccountId, serviceHeader);
                                creditCustomerAccountDTO =
                                _customerAccountAppService.FindCustomerAccountDTO(
                                    refundNotificationDTO.CreditCustomerAccountId, serviceHeader);

                                // Creditee ownership posts under the credit account's branch and
                                // RefundBatch ownership under the batch's branch; any other value
                                // keeps the batch branch set above.
                                var sourceTransactionOwnershipBranchId = (TransactionOwnership)refundNotificationDTO.RefundTypeTransactionOwnership;
                                switch (sourceTransactionOwnershipBranchId)
                                {
                                    case TransactionOwnership.Creditee:
                                        transactionOwnershipBranchId = creditCustomerAccountDTO.BranchId;
                                        break;
                                    case TransactionOwnership.RefundBatch:
                                        transactionOwnershipBranchId = refundBatchDTO.BranchId;
                                        break;
                                }

                                refundTypeRecoverSundryArrearages = refundNotificationDTO.RefundTypeRecoverSundryArrearages;
                                refundTypeId = refundNotificationDTO.RefundTypeId;
                                principal = refundNotificationDTO.Principal;
                                interest = refundNotificationDTO.Interest;
                                totalValue = refundNotificationDTO.TotalValue;
                            }
                        }
                        break;
                    case RefundBatchEntryType.BulkAccountSweep:
                        // A sweep entry needs both account ids and takes its amounts and refund
                        // type from the entry itself.
                        if (refundBatchEntryDTO.DebitCustomerAccountId != null && refundBatchEntryDTO.CreditCustomerAccountId != null)
                        {
                            debitCustomerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(refundBatchEntryDTO.DebitCustomerAccountId.Value, serviceHeader);
                            creditCustomerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(refundBatchEntryDTO.CreditCustomerAccountId.Value, serviceHeader);
                            refundTypeRecoverSundryArrearages = refundBatchEntryDTO.RefundTypeRecoverSundryArrearages;
                            refundTypeId = refundBatchEntryDTO.RefundTypeId;
                            principal = refundBatchEntryDTO.Principal;
                            interest = refundBatchEntryDTO.Interest;
                            totalValue = refundBatchEntryDTO.TotalValue;
                        }
                        break;
                }

                // If either account is missing, no journal is built and false is returned, while
                // the entry keeps the Posting status set by the claim.
                if (debitCustomerAccountDTO != null && creditCustomerAccountDTO != null)
                {
                    // Product descriptions and balances are fetched for both accounts before the
                    // descriptions and AvailableBalance below are read.
                    _customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { debitCustomerAccountDTO, creditCustomerAccountDTO }, serviceHeader, true);
                    _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { debitCustomerAccountDTO, creditCustomerAccountDTO }, serviceHeader);

                    var journals = new List<Journal>();

                    // For example, a debit product described as Savings and a credit product
                    // described as Loan give "Refunds Savings/Loan"; the reference is the padded
                    // batch number, a dash and the entry remarks.
                    string primaryDescription = $"Refunds {debitCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}/{creditCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}";
                    string secondaryDescription = $"{refundBatchDTO.Reference} - {refundBatchDTO.MonthDescription}";
                    string reference = $"{refundBatchDTO.PaddedBatchNumber} - {refundBatchEntryDTO.Remarks}";

                    // The product of the debit account picks the posting pattern; codes other than
                    // the three below build no journals, so BulkSave receives an empty list.
                    switch ((ProductCode)debitCustomerAccountDTO.CustomerAccountTypeProductCode)
                    {
                        // Savings and deposit refunds are capped at the available balance: with
                        // 700 available and a total of 1,000 the journal is for 700, and with
                        // 1,500 available it is for the full 1,000.
                        case ProductCode.Savings:
                        case ProductCode.Deposit:
                            Journal refundJournal = JournalFactory.CreateJournal(null, refundBatchDTO.PostingPeriodId,
                                transactionOwnershipBranchId, refundBatchEntryDTO.Id,
                                Math.Min(debitCustomerAccountDTO.AvailableBalance, totalValue), primaryDescription,
                                secondaryDescription, reference, moduleNavigationItemCode,
                                (int)FinancialActivityCustomType.BatchedRefund,
                                UberUtil.GetValueDate(refundBatchDTO.Month, refundBatchDTO.PostingPeriodDurationEndDate.Year, refundBatchDTO.ValueDate),
                                serviceHeader);
                            // A single double entry is made between the two accounts' product
                            // charts, with the credit chart and account passed before the debit
                            // ones.
                            _journalEntryPostingService.PerformDoubleEntry(refundJournal,
                                creditCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                debitCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                creditCustomerAccountDTO, debitCustomerAccountDTO, null, null);
                            journals.Add(refundJournal);

                            // Tariffs
                            if (refundTypeId != null)
                            {
                                // Tariffs are computed on the same capped amount for the credit
                                // account. Each becomes a child journal of the refund journal, its
                                // description prefixed with the tariff's own, and is posted
                                // between the tariff's GL accounts with the credit account on both
                                // sides.
                                List<TariffWrapper> customTariffDTOs = _commissionAppService.ComputeTariffsByRefundType(
                                    refundTypeId.Value, Math.Min(debitCustomerAccountDTO.AvailableBalance, totalValue),
                                    creditCustomerAccountDTO, serviceHeader, true);
                                if (customTariffDTOs.Any())
                                    customTariffDTOs.ForEach(tariff =>
                                    {
                                        Journal tariffJournal = JournalFactory.CreateJournal(refundJournal.Id,
                                        refundBatchDTO.PostingPeriodId, transactionOwnershipBranchId,
                                        refundBatchEntryDTO.Id, tariff.Amount,
                                        tariff.Description + " - " + primaryDescription, secondaryDescription,
                                        reference, moduleNavigationItemCode,
                                        (int)FinancialActivityCustomType.BatchedRefund,
                                        UberUtil.GetValueDate(refundBatchDTO.Month,
                                            refundBatchDTO.PostingPeriodDurationEndDate.Year, refundBatchDTO.ValueDate),
                                        serviceHeader, tariff.Type);
                                        _journalEntryPostingService.PerformDoubleEntry(tariffJournal,
                                        tariff.CreditGLAccountId, tariff.DebitGLAccountId,
                                        creditCustomerAccountDTO, creditCustomerAccountDTO, null, null);
                                        journals.Add(tariffJournal);
                                    });
                            }
                            break;
                        // Loan refunds build three journals, none capped by balance: the interest
                        // amount from the credit product chart to the debit account's interest
                        // receivable chart, the same interest amount between the debit account's
                        // interest charged and interest received charts, and the principal between
                        // the two product charts.
                        case ProductCode.Loan:
                            Journal loanJournal = JournalFactory.CreateJournal(null, refundBatchDTO.PostingPeriodId,
                                transactionOwnershipBranchId, refundBatchEntryDTO.Id, interest, primaryDescription,
                                secondaryDescription, reference, moduleNavigationItemCode,
                                (int)FinancialActivityCustomType.BatchedRefund,
                                UberUtil.GetValueDate(refundBatchDTO.Month, refundBatchDTO.PostingPeriodDurationEndDate.Year, refundBatchDTO.ValueDate),
                                serviceHeader);
                            _journalEntryPostingService.PerformDoubleEntry(loanJournal,
                                creditCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                debitCustomerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId,
                                creditCustomerAccountDTO, debitCustomerAccountDTO);
                            journals.Add(loanJournal);

                            // This journal names only the debit account, so both of its sides
                            // belong to the loan.
                            Journal loanInterestJournal = JournalFactory.CreateJournal(null,
                                refundBatchDTO.PostingPeriodId, transactionOwnershipBranchId, refundBatchEntryDTO.Id,
                                interest, primaryDescription, secondaryDescription, reference, moduleNavigationItemCode,
                                (int)FinancialActivityCustomType.BatchedRefund,
                                UberUtil.GetValueDate(refundBatchDTO.Month, refundBatchDTO.PostingPeriodDurationEndDate.Year, refundBatchDTO.ValueDate),
                                serviceHeader);
                            _journalEntryPostingService.PerformDoubleEntry(loanInterestJournal,
                                debitCustomerAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId,
                                debitCustomerAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId,
                                debitCustomerAccountDTO);
                            journals.Add(loanInterestJournal);

                            // The principal journal uses the same product charts as the savings
                            // and deposit case, with no parent journal.
                            Journal loanPrincipalJournal = JournalFactory.CreateJournal(null,
                                refundBatchDTO.PostingPeriodId, transactionOwnershipBranchId, refundBatchEntryDTO.Id,
                                principal, primaryDescription, secondaryDescription, reference, moduleNavigationItemCode,
                                (int)FinancialActivityCustomType.BatchedRefund,
                                UberUtil.GetValueDate(refundBatchDTO.Month, refundBatchDTO.PostingPeriodDurationEndDate.Year, refundBatchDTO.ValueDate),
                                serviceHeader);
                            _journalEntryPostingService.PerformDoubleEntry(loanPrincipalJournal,
                                creditCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                debitCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                creditCustomerAccountDTO, debitCustomerAccountDTO);
                            journals.Add(loanPrincipalJournal);
                            break;
                    }

                    // Save Journals
                    _journalEntryPostingService.BulkSave(serviceHeader, gtw =>
                    {
                        // The callback reports the bulk save. Any saved rows trigger arrears
                        // recovery when the refund type asks for it. With no saved rows and a
                        // reported exception, the entry moves from Posting to ExceptionRaised with
                        // the message kept, which is the only status UnPostRefundBatchEntry will
                        // reset.
                        if (gtw.RowCount > 0)
                        {
                            if (refundTypeRecoverSundryArrearages)
                                _recurringBatchAppService.RecoverArrears(refundBatchEntryDTO, serviceHeader);
                        }
                        else
                        {
                            if (gtw.ExceptionRaised)
                                MarkRefundBatchEntryExceptionRaised(refundBatchEntryId, gtw.ExceptionMessage, serviceHeader);
                        }

                        // The return value is assigned inside the callback, so it is true only
                        // when the save reports at least one row.
                        result = gtw.RowCount > 0;
                    }, journals);
                }
            }

            return result;
        }

        /// <summary>
        ///     UnPostRefundBatchEntry
        /// </summary>
        /// <param name="refundBatchEntryId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public bool UnPostRefundBatchEntry(Guid refundBatchEntryId, ServiceHeader serviceHeader)
        {
            var result = false;
            // An empty id returns false without opening a scope.
            if (refundBatchEntryId == Guid.Empty)
                return result;

            Guid? refundNotificationId = null;

            using (IDbContextScope scope = _dbContextScopeFactory.Create())
            {
                RefundBatchEntry refundBatchEntry = _refundBatchEntryRepository.Get(refundBatchEntryId, serviceHeader);
                // Only an entry in ExceptionRaised can be reset; it goes back to Pending with its
                // message cleared, and at least one saved row is needed for success.
                if (refundBatchEntry != null && refundBatchEntry.Status == (byte)RefundBatchEntryStatus.ExceptionRaised)
                {
                     refundNotificationId = refundBatchEntry.RefundNotificationId;

                     refundBatchEntry.Status = (byte)RefundBatchEntryStatus.Pending;
                     refundBatchEntry.ExceptionMessage = null;

                     result = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            // Queue each refund batch entry
            if (result)
            {
                // A notification entry is queued again only after its notification's settlement is
                // reset; if that reset fails, the entry stays Pending without being queued, while
                // the method still returns true. Sweep entries are queued at once.
                if (refundNotificationId != null)
                {
                    if (_refundNotificationAppService.ResetRefundNotificationSettlement(refundNotificationId.Value,
                        serviceHeader))
                    {
                        // Only the id is queued; the posting path reloads everything else from the
                        // database.
                        var refundBatchEntryDTO = new RefundBatchEntryDTO
                        {
                            Id = refundBatchEntryId
                        };
                        _brokerService.ProcessRefundBatchEntries(DMLCommand.None, serviceHeader, refundBatchEntryDTO);
                    }
                }
                else
                {
                    var refundBatchEntryDTO = new RefundBatchEntryDTO
                    {
                        Id = refundBatchEntryId
                    };
                    _brokerService.ProcessRefundBatchEntries(DMLCommand.None, serviceHeader, refundBatchEntryDTO);
                }
            }
            return result;
        }

        /// <summary>
        ///     FindRefundBatches
        /// </summary>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public List<RefundBatchDTO> FindRefundBatches(ServiceHeader serviceHeader)
        {
            // null is returned instead of an empty list when there are no batches.
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                List<RefundBatch> refundBatches = _refundBatchRepository.GetAll(serviceHeader);
                if (refundBatches != null && refundBatches.Any())
                    return refundBatches.ProjectedAsCollection<RefundBatchDTO>();

                return null;
            }
        }

        /// <summary>
        ///     FindRefundBatches
        /// </summary>
        /// <param name="status"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<RefundBatchDTO> FindRefundBatches(int status, DateTime startDate, DateTime endDate, string text,
        int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The filter covers the date range, status and text; results are sorted by
                // SequentialId, newest first, and ItemsCount is carried over from the repository's
                // page.
                ISpecification<RefundBatch> refundBatchSpecification =
                RefundBatchSpecifications.RefundBatchesWithDateRangeAndStatus(startDate, endDate, status, text);
                var sortOrder = new List<string> { "SequentialId" };

                PageCollectionInfo<RefundBatch> refundBatches = _refundBatchRepository.AllMatchingPaged(
                    refundBatchSpecification, pageIndex, pageSize, sortOrder, SortHelper.Descending, serviceHeader);

                if (refundBatches != null)
                {
                    List<RefundBatchDTO> refundBatchDTOs = refundBatches.PageCollection.ProjectedAsCollection<RefundBatchDTO>();

                    var itemsCount = refundBatches.ItemsCount;

                    return new PageCollectionInfo<RefundBatchDTO>
                    {
                        PageCollection = refundBatchDTOs,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        ///     FindRefundBatches
        /// </summary>
        /// <param name="status"></param>
        /// <param name="branchId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="text"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<RefundBatchDTO> FindRefundBatches(int status, Guid branchId, DateTime startDate, DateTime endDate, string text,
        int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // This overload adds a branch to the same filter and paging as the one above.
                ISpecification<RefundBatch> refundBatchSpecification =
                RefundBatchSpecifications.RefundBatchesWithDateRangeAndBranch(startDate, endDate, branchId, status, text);
                var sortOrder = new List<string> { "SequentialId" };

                PageCollectionInfo<RefundBatch> refundBatches = _refundBatchRepository.AllMatchingPaged(
                    refundBatchSpecification, pageIndex, pageSize, sortOrder, SortHelper.Descending, serviceHeader);

                if (refundBatches != null)
                {
                    List<RefundBatchDTO> refundBatchDTOs = refundBatches.PageCollection.ProjectedAsCollection<RefundBatchDTO>();

                    var itemsCount = refundBatches.ItemsCount;

                    return new PageCollectionInfo<RefundBatchDTO>
                    {
                        PageCollection = refundBatchDTOs,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        ///     FindRefundBatch
        /// </summary>
        /// <param name="refundBatchId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public RefundBatchDTO FindRefundBatch(Guid refundBatchId, ServiceHeader serviceHeader)
        {
            // An empty id or an unknown batch both return null.
            if (refundBatchId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    RefundBatch refundBatch = _refundBatchRepository.Get(refundBatchId, serviceHeader);
                    if (refundBatch != null)
                        return refundBatch.ProjectedAs<RefundBatchDTO>();

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        ///     FindRefundBatchEntry
        /// </summary>
        /// <param name="refundBatchEntryId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public RefundBatchEntryDTO FindRefundBatchEntry(Guid refundBatchEntryId, ServiceHeader serviceHeader)
        {
            // An empty id or an unknown entry both return null.
            if (refundBatchEntryId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    RefundBatchEntry refundBatchEntry = _refundBatchEntryRepository.Get(refundBatchEntryId, serviceHeader);
                    if (refundBatchEntry != null)
                        return refundBatchEntry.ProjectedAs<RefundBatchEntryDTO>();

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        ///     FindCachedRefundBatch
        /// </summary>
        /// <param name="refundBatchId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public RefundBatchDTO FindCachedRefundBatch(Guid refundBatchId, ServiceHeader serviceHeader)
        {
            // The key joins the domain name, "_RefundBatch_" and the id in hyphenated D format, so
            // each domain keeps its own copy. Nothing in this class removes or refreshes the key,
            // so status changes made after the first lookup are not seen through this method.
            var result = _appCache.GetOrAdd($"{serviceHeader.ApplicationDomainName}_RefundBatch_{refundBatchId.ToString("D")}",
           () => FindRefundBatch(refundBatchId, serviceHeader));

            return result;
        }

        /// <summary>
        ///     FindRefundBatchEntries
        /// </summary>
        /// <param name="refundBatchId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public List<RefundBatchEntryDTO> FindRefundBatchEntries(Guid refundBatchId, ServiceHeader serviceHeader)
        {
            // null stands for both an empty id and a batch without entries; callers here rely on
            // that, for example in UpdateRefundBatchEntries' branch choice.
            if (refundBatchId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    ISpecification<RefundBatchEntry> refundBatchEntrySpecification =
                    RefundBatchEntrySpecifications.RefundBatchEntryWithRefundBatchId(refundBatchId);
                    List<RefundBatchEntry> refundBatchEntries = _refundBatchEntryRepository.AllMatching(
                        refundBatchEntrySpecification, serviceHeader);
                    if (refundBatchEntries != null && refundBatchEntries.Any())
                        return refundBatchEntries.ProjectedAsCollection<RefundBatchEntryDTO>();

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        ///     FindRefundBatchEntries
        /// </summary>
        /// <param name="refundBatchId"></param>
        /// <param name="status"></param>
        /// <param name="text"></param>
        /// <param name="customerFilter"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<RefundBatchEntryDTO> FindRefundBatchEntries(Guid refundBatchId, int status, string text, int customerFilter,
        int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The page honours status, text and the customer filter, while TotalItems counts
                // every entry of the batch, ignoring those filters. With 25 matches out of 40
                // entries, StatusEntries reads "25/40".
                ISpecification<RefundBatchEntry> refundBatchEntrySpecification =
                RefundBatchEntrySpecifications.RefundBatchEntryWithRefundBatchId(refundBatchId, status, text, customerFilter);
                var sortOrder = new List<string> { "SequentialId" };

                PageCollectionInfo<RefundBatchEntry> refundBatchEntries = _refundBatchEntryRepository.AllMatchingPaged(
                    refundBatchEntrySpecification, pageIndex, pageSize, sortOrder, SortHelper.Descending, serviceHeader);
                if (refundBatchEntries != null)
                {
                    List<RefundBatchEntryDTO> refundBatchEntryDTOs =
                    refundBatchEntries.PageCollection.ProjectedAsCollection<RefundBatchEntryDTO>();

                    var itemsCount = refundBatchEntries.ItemsCount;
                    var itemsCountTotal = _refundBatchEntryRepository.AllMatchingCount(RefundBatchEntrySpecifications.RefundBatchEntryWithRefundBatchId(refundBatchId), serviceHeader);

                    return new PageCollectionInfo<RefundBatchEntryDTO>
                    {
                        PageCollection = refundBatchEntryDTOs,
                        ItemsCount = itemsCount,
                        TotalItems = itemsCountTotal,
                        StatusEntries = $"{itemsCount}/{itemsCountTotal}"
                    };
                }

                return null;
            }
        }

        /// <summary>
        ///     FindQueableRefundBatchEntries
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="daysCap"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public PageCollectionInfo<RefundBatchEntryDTO> FindQueableRefundBatchEntries(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // The specification selects entries by daysCap, and AllMatchingRandom returns up
                // to pageSize of them; the sort order is passed along with that request.
                ISpecification<RefundBatchEntry> refundBatchEntrySpecification =
                RefundBatchEntrySpecifications.QueableRefundBatchEntries(daysCap);
                var sortOrder = new List<string> { "SequentialId" };

                PageCollectionInfo<RefundBatchEntry> refundBatchEntries = _refundBatchEntryRepository.AllMatchingRandom(
                    refundBatchEntrySpecification, pageSize, sortOrder, SortHelper.Descending, serviceHeader);
                if (refundBatchEntries != null)
                {
                    List<RefundBatchEntryDTO> refundBatchEntryDTO =
                    refundBatchEntries.PageCollection.ProjectedAsCollection<RefundBatchEntryDTO>();

                    var itemsCount = refundBatchEntries.ItemsCount;

                    return new PageCollectionInfo<RefundBatchEntryDTO>
                    {
                        PageCollection = refundBatchEntryDTO,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }


        /// <summary>
        ///     ParseRefundBatchImport
        /// </summary>
        /// <param name="refundBatchId"></param>
        /// <param name="fileName"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        public List<BatchImportEntryWrapper> ParseRefundBatchImport(Guid refundBatchId, string fileName, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // Imports are read only from the configured upload directory.
                var fileDirectory = _serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FileUploadDirectory;

                RefundBatch refundBatch = _refundBatchRepository.Get(refundBatchId, serviceHeader);
                // Import needs a Pending batch (Deferred is not accepted here) and non-blank
                // directory and file names; otherwise null is returned.
                if (refundBatch != null && refundBatch.Status == (byte)BatchStatus.Pending &&
                !string.IsNullOrWhiteSpace(fileDirectory) && !string.IsNullOrWhiteSpace(fileName))
                {
                    var baseDirectory = Path.GetFullPath(fileDirectory);
                    if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseDirectory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                        baseDirectory += Path.DirectorySeparatorChar;

                    var filePath = Path.GetFullPath(Path.Combine(baseDirectory, fileName));
                    if (filePath.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase) && File.Exists(filePath))
                    {
                        var importEntries = new List<BatchImportEntryWrapper>(); // Hold all import entries

                        using (StreamReader streamReader = new StreamReader(filePath))
                        {
                            using (CsvReader csvReader = new CsvReader(streamReader))
                            {
                                // The first record is read as a header and not parsed.
                                csvReader.ReadHeaderRecord(); // by pass header record
                                while (csvReader.HasMoreRecords)
                                {
                                    DataRecord dataRecord = csvReader.ReadDataRecord();
                                    // Rows with one value or none are skipped as empty; any other
                                    // row must have exactly 11 values. A 10-value row throws
                                    // "found 10 value(s) against the 11 expected" and aborts the
                                    // whole import, discarding rows already read.
                                    if (dataRecord.Count > 1) // Ensure we do not get empty rows
                                    {
                                        if (dataRecord.Count == 11)
                                        {
                                            // Values are copied by position, and the reader's
                                            // record number is kept so mismatch remarks can point
                                            // to the source row.
                                            var importEntry = new BatchImportEntryWrapper
                                            {
                                                RecordNumber = csvReader.RecordNumber,
                                                Column1 = dataRecord[0],
                                                Column2 = dataRecord[1],
                                                Column3 = dataRecord[2],
                                                Column4 = dataRecord[3],
                                                Column5 = dataRecord[4],
                                                Column6 = dataRecord[5],
                                                Column7 = dataRecord[6],
                                                Column8 = dataRecord[7],
                                                Column9 = dataRecord[8],
                                                Column10 = dataRecord[9],
                                                Column11 = dataRecord[10]
                                            };
                                            importEntries.Add(importEntry);
                                        }
                                        else
                                        {
                                            throw new InvalidOperationException(
                                            $"Sorry, but record #{csvReader.RecordNumber} is invalid -> found {dataRecord.Count} value(s) against the 11 expected!");
                                        }
                                    }
                                }
                            }
                        }

                        // A file with no usable rows returns null and leaves the batch's entries
                        // unchanged.
                        if (importEntries.Any())
                        {
                            BatchImportParseInfo batchImportParseInfo = null;

                            batchImportParseInfo = ParseRefunds(importEntries, serviceHeader);

                            if (batchImportParseInfo != null)
                            {
                                // Matched rows replace all of the batch's entries, while
                                // mismatched rows are returned with remarks explaining each
                                // failure. If nothing matched, the replacement does nothing,
                                // because it requires a non-empty list.
                                UpdateImportedRefundBatchEntries(refundBatchId, batchImportParseInfo.MatchedCollection8, serviceHeader);

                                return batchImportParseInfo.MismatchedCollection;
                            }

                            return null;
                        }

                        return null;
                    }

                    return null;
                }

                return null;
            }
        }

        /// <summary>
        /// Each row is checked column by column, and the first failure records a remark and moves
        /// the row to the mismatched list. Columns 1 to 4 give the customer serial and the debit
        /// account's product code, target product code and serial; 5 and 6 the principal and
        /// interest; 7 to 9 the credit account's codes; 10 the refund type code; 11 the remarks.
        /// </summary>
        private BatchImportParseInfo ParseRefunds(List<BatchImportEntryWrapper> importEntries,
            ServiceHeader serviceHeader)
        {
            var parseInfo = new BatchImportParseInfo
            {
                MatchedCollection8 = new List<RefundBatchEntryDTO>(),
                MismatchedCollection = new List<BatchImportEntryWrapper>()
            };
            importEntries.ForEach(item =>
            {
                // Parse col1
                var customerSerialNo = 0;
                // NumberStyles.Any with the invariant culture accepts thousands separators, signs
                // and parentheses, so "1,250" parses as 1250 and "(5)" as -5; an int field accepts
                // "12.0" but rejects "12.5".
                if (int.TryParse(item.Column1, NumberStyles.Any, CultureInfo.InvariantCulture, out customerSerialNo))
                {
                    // Parse col 2
                    var debitCustomerAccountProductCode = 0;
                    if (int.TryParse(item.Column2, NumberStyles.Any, CultureInfo.InvariantCulture, out debitCustomerAccountProductCode))
                    {
                        // Parse col 3
                        var debitCustomerAccountTargetProductCode = 0;
                        if (int.TryParse(item.Column3, NumberStyles.Any, CultureInfo.InvariantCulture, out debitCustomerAccountTargetProductCode))
                        {
                            // Parse col 4
                            var debitCustomerAccountSerialNo = 0;
                            if (int.TryParse(item.Column4, NumberStyles.Any, CultureInfo.InvariantCulture, out debitCustomerAccountSerialNo))
                            {
                                // Parse col 5 
                                decimal debitCustomerAccountPrincipal = 0;
                                // Amounts use the same permissive styles, so "1,250.50" becomes
                                // 1250.50.
                                if (decimal.TryParse(item.Column5, NumberStyles.Any, CultureInfo.InvariantCulture, out debitCustomerAccountPrincipal))
                                {
                                    // Parse col 6 
                                    decimal debitCustomerAccountInterest = 0;
                                    if (decimal.TryParse(item.Column6, NumberStyles.Any, CultureInfo.InvariantCulture, out debitCustomerAccountInterest))
                                    {
                                        // Parse col 7
                                        var creditCustomerAccountProductCode = 0;
                                        if (int.TryParse(item.Column7, NumberStyles.Any, CultureInfo.InvariantCulture, out creditCustomerAccountProductCode))
                                        {
                                            // Parse col 8
                                            var creditCustomerAccountTargetProductCode = 0;
                                            if (int.TryParse(item.Column8, NumberStyles.Any, CultureInfo.InvariantCulture, out creditCustomerAccountTargetProductCode))
                                            {
                                                // Parse col 9
                                                var creditCustomerAccountSerialNo = 0;
                                                if (int.TryParse(item.Column9, NumberStyles.Any, CultureInfo.InvariantCulture, out creditCustomerAccountSerialNo))
                                                {
                                                    // Parse col 10
                                                    var refundTypeCode = 0;
                                                    if (int.TryParse(item.Column10, NumberStyles.Any, CultureInfo.InvariantCulture, out refundTypeCode))
                                                    {
                                                        // The refund type is looked up by its code once per
                                                        // row; an unknown code makes the row a mismatch.
                                                        RefundTypeDTO refundTypeDTO = FindRefundType(refundTypeCode, serviceHeader);
                                                        if (refundTypeDTO != null)
                                                        {
                                                            // The debit account is searched by the row's
                                                            // customer serial plus its codes and account serial;
                                                            // a null result gives "no match", and any count
                                                            // other than one (for example 2) gives "found 2
                                                            // matches".
                                                            List<CustomerAccountSummaryDTO> debitCustomerAccountByCustomerSerialNoSummaryDTOs =
                                                            _customerAccountAppService.FindCustomerAccountsByCustomerSerialNumber(customerSerialNo, debitCustomerAccountProductCode, debitCustomerAccountTargetProductCode, debitCustomerAccountSerialNo, serviceHeader);
                                                            if (debitCustomerAccountByCustomerSerialNoSummaryDTOs != null)
                                                            {
                                                                if (debitCustomerAccountByCustomerSerialNoSummaryDTOs.Count == 1)
                                                                {
                                                                    // The credit account is searched with the same
                                                                    // customer serial, so both accounts must resolve
                                                                    // under one customer serial.
                                                                    List<CustomerAccountSummaryDTO> creditCustomerAccountByCustomerSerialNoSummaryDTOs =
                                                                    _customerAccountAppService.FindCustomerAccountsByCustomerSerialNumber(customerSerialNo, creditCustomerAccountProductCode, creditCustomerAccountTargetProductCode, creditCustomerAccountSerialNo, serviceHeader);
                                                                    if (creditCustomerAccountByCustomerSerialNoSummaryDTOs != null)
                                                                    {
                                                                        if (creditCustomerAccountByCustomerSerialNoSummaryDTOs.Count == 1)
                                                                        {
                                                                            // Add Refund Batch Entry
                                                                            var refundBatchEntryDTO = new RefundBatchEntryDTO
                                                                            {
                                                                                EntryType = (int)RefundBatchEntryType.BulkAccountSweep,
                                                                                RefundTypeId = refundTypeDTO.Id,
                                                                                CustomerId = debitCustomerAccountByCustomerSerialNoSummaryDTOs[0].CustomerId,
                                                                                DebitCustomerAccountId = debitCustomerAccountByCustomerSerialNoSummaryDTOs[0].Id,
                                                                                CreditCustomerAccountId = creditCustomerAccountByCustomerSerialNoSummaryDTOs[0].Id,
                                                                                Principal = debitCustomerAccountPrincipal,
                                                                                Interest = debitCustomerAccountInterest,
                                                                                Remarks = item.Column11,
                                                                                Status = (byte)RefundBatchEntryStatus.Pending
                                                                            };

                                                                            // Matched rows become Pending BulkAccountSweep
                                                                            // entries with the customer taken from the debit
                                                                            // account; RefundBatchId is left unset and is
                                                                            // supplied later by
                                                                            // UpdateImportedRefundBatchEntries.
                                                                            parseInfo.MatchedCollection8.Add(refundBatchEntryDTO);
                                                                        }
                                                                        else
                                                                        {
                                                                            // The remark names the record and the four key
                                                                            // values searched, so the user can correct the row
                                                                            // and import again.
                                                                            item.Remarks = $"Record #{item.RecordNumber} - found {creditCustomerAccountByCustomerSerialNoSummaryDTOs.Count} matches for credit customer account ({customerSerialNo},{creditCustomerAccountProductCode},{creditCustomerAccountTargetProductCode},{creditCustomerAccountSerialNo})";
                                                                            parseInfo.MismatchedCollection.Add(item);
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        item.Remarks = $"Record #{item.RecordNumber} - no match for credit customer account ({customerSerialNo},{creditCustomerAccountProductCode},{creditCustomerAccountTargetProductCode},{creditCustomerAccountSerialNo})";
                                                                        parseInfo.MismatchedCollection.Add(item);
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    item.Remarks = $"Record #{item.RecordNumber} - found {debitCustomerAccountByCustomerSerialNoSummaryDTOs.Count} matches for debit customer account ({customerSerialNo},{debitCustomerAccountProductCode},{debitCustomerAccountTargetProductCode},{debitCustomerAccountSerialNo})";
                                                                    parseInfo.MismatchedCollection.Add(item);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                item.Remarks = $"Record #{item.RecordNumber} - no match for debit customer account ({customerSerialNo},{debitCustomerAccountProductCode},{debitCustomerAccountTargetProductCode},{debitCustomerAccountSerialNo})";
                                                                parseInfo.MismatchedCollection.Add(item);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The raw column text is quoted rather than the
                                                            // parsed code, since that text is what the user sees
                                                            // in the file.
                                                            item.Remarks = $"Record #{item.RecordNumber} - no match for refund type with code {item.Column10}";
                                                            parseInfo.MismatchedCollection.Add(item);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        item.Remarks = $"Record #{item.RecordNumber} - unable to parse refundTypeCode {item.Column10}";
                                                        parseInfo.MismatchedCollection.Add(item);
                                                    }
                                                }
                                                else
                                                {
                                                    item.Remarks = $"Record #{item.RecordNumber} - unable to parse creditCustomerAccountSequenceNumber {item.Column9}";
                                                    parseInfo.MismatchedCollection.Add(item);
                                                }
                                            }
                                            else
                                            {
                                                item.Remarks = $"Record #{item.RecordNumber} - unable to parse creditCustomerAccountTargetProductCode {item.Column8}";
                                                parseInfo.MismatchedCollection.Add(item);
                                            }
                                        }
                                        else
                                        {
                                            item.Remarks = $"Record #{item.RecordNumber} - unable to parse creditCustomerAccountProductCode {item.Column7}";
                                            parseInfo.MismatchedCollection.Add(item);
                                        }
                                    }
                                    else
                                    {
                                        item.Remarks = $"Record #{item.RecordNumber} - unable to parse debitCustomerAccountInterest {item.Column6}";
                                        parseInfo.MismatchedCollection.Add(item);
                                    }
                                }
                                else
                                {
                                    item.Remarks = $"Record #{item.RecordNumber} - unable to parse debitCustomerAccountPrincipal {item.Column5}";
                                    parseInfo.MismatchedCollection.Add(item);
                                }
                            }
                            else
                            {
                                item.Remarks = $"Record #{item.RecordNumber} - unable to parse debitCustomerAccountSequenceNumber {item.Column4}";
                                parseInfo.MismatchedCollection.Add(item);
                            }
                        }
                        else
                        {
                            item.Remarks = $"Record #{item.RecordNumber} - unable to parse debitCustomerAccountTargetProductCode {item.Column3}";
                            parseInfo.MismatchedCollection.Add(item);
                        }
                    }
                    else
                    {
                        item.Remarks = $"Record #{item.RecordNumber} - unable to parse debitCustomerAccountProductCode {item.Column2}";
                        parseInfo.MismatchedCollection.Add(item);
                    }
                }
                else
                {
                    // This is the first check; a bad customer serial stops the row before any
                    // database lookup.
                    item.Remarks = $"Record #{item.RecordNumber} - unable to parse customerSerialNumber {item.Column1}";
                    parseInfo.MismatchedCollection.Add(item);
                }
            });

            return parseInfo;
        }

        /// <summary>
        /// Replaces a batch's entries with the parsed list inside a read-only scope; the writes go
        /// through the SQL command service, not through tracked entities.
        /// </summary>
        private bool UpdateImportedRefundBatchEntries(Guid refundBatchId, List<RefundBatchEntryDTO> refundBatchEntries,
        ServiceHeader serviceHeader)
        {
            var result = false;

            // An empty or null list returns false before any delete, so existing entries are kept.
            if (refundBatchEntries != null && refundBatchEntries.Any())
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    RefundBatch refundBatch = _refundBatchRepository.Get(refundBatchId, serviceHeader);
                    if (refundBatch != null)
                    {
                        // Same status rule as the other entry writers: only Pending or Deferred
                        // batches are changed.
                        if (!refundBatch.Status.In(new[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                            throw new InvalidOperationException($"Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{EnumHelper.GetDescription((BatchStatus)refundBatch.Status)}'.");

                        // Remove existing batch entries
                        _sqlCommandAppService.DeleteRefundBatchEntries(refundBatch.Id, serviceHeader);

                        // Existing entries have just been deleted by a direct SQL command; unlike
                        // RemoveRefundBatchEntries, this path does not touch refund notifications.
                        if (refundBatchEntries.Any())
                        {
                            var refundBatchEntryList = new List<RefundBatchEntry>();
                            // Each DTO becomes a Pending entry under this batch id, which is where
                            // imported entries get their batch.
                            foreach (RefundBatchEntryDTO refundBatchEntryDTO in refundBatchEntries)
                            {
                                // Create new batchEntry
                                RefundBatchEntry refundBatchEntry = RefundBatchEntryFactory.CreateRefundBatchEntry(refundBatchId, refundBatchEntryDTO.EntryType, refundBatchEntryDTO.RefundNotificationId, refundBatchEntryDTO.RefundTypeId,
                                refundBatchEntryDTO.CustomerId, refundBatchEntryDTO.DebitCustomerAccountId, refundBatchEntryDTO.CreditCustomerAccountId, refundBatchEntryDTO.Principal, refundBatchEntryDTO.Interest, refundBatchEntryDTO.Remarks);

                                refundBatchEntry.Status = (byte)RefundBatchEntryStatus.Pending;
                                refundBatchEntryList.Add(refundBatchEntry);
                            }

                            if (refundBatchEntryList.Any())
                            {
                                // Commit entries
                                var bcpBatchEntries = new List<RefundBatchEntryBulkCopyDTO>();
                                refundBatchEntryList.ForEach(c =>
                                {
                                    var refundBatchEntryBulkCopyDTO = new RefundBatchEntryBulkCopyDTO
                                    {
                                        Id = c.Id,
                                        RefundBatchId = c.RefundBatchId,
                                        EntryType = c.EntryType,
                                        RefundNotificationId = c.RefundNotificationId,
                                        RefundTypeId = c.RefundTypeId,
                                        CustomerId = c.CustomerId,
                                        DebitCustomerAccountId = c.DebitCustomerAccountId,
                                        CreditCustomerAccountId = c.CreditCustomerAccountId,
                                        Principal = c.Principal,
                                        Interest = c.Interest,
                                        Remarks = c.Remarks,
                                        Status = c.Status,
                                        CreatedBy = serviceHeader.ApplicationUserName,
                                        CreatedDate = c.CreatedDate,
                                    };

                                    bcpBatchEntries.Add(refundBatchEntryBulkCopyDTO);
                                });
                                // The result reflects only the bulk insert, because the earlier
                                // delete is a separate call whose outcome is not read.
                                result = _sqlCommandAppService.BulkInsert($"{DefaultSettings.Instance.TablePrefix}{_refundBatchEntryRepository.Pluralize()}", bcpBatchEntries, serviceHeader);
                            }
                        }
                    }
                }

            return result;
        }

        /// <summary>
        /// The code is wrapped in an array for the specification; when several types share a code,
        /// the first projected one is returned, and none gives null.
        /// </summary>
        private RefundTypeDTO FindRefundType(int code, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<RefundType> refundTypeSpecification = RefundTypeSpecifications.RefundTypeWithCode(new[] { code });
                List<RefundType> refundTypes = _refundTypeRepository.AllMatching(refundTypeSpecification, serviceHeader);
                if (refundTypes != null && refundTypes.Any())
                    return refundTypes.ProjectedAsCollection<RefundTypeDTO>()[0];

                return null;
            }
        }

        /// <summary>
        /// This claim is the guard that stops an entry being posted twice: only a Pending entry
        /// moves to Posting, and success needs at least one saved row.
        /// </summary>
        private bool MarkRefundBatchEntryPosted(Guid refundBatchEntryId, ServiceHeader serviceHeader)
        {
            var result = false;
            if (refundBatchEntryId == Guid.Empty)
                return result;

            using (IDbContextScope scope = _dbContextScopeFactory.Create())
            {
                RefundBatchEntry refundBatchEntry = _refundBatchEntryRepository.Get(refundBatchEntryId, serviceHeader);
                if (refundBatchEntry == null || refundBatchEntry.Status != (byte)RefundBatchEntryStatus.Pending)
                    return result;

                refundBatchEntry.Status = (byte)RefundBatchEntryStatus.Posting;
                result = scope.SaveChanges(serviceHeader) > 0;
            }

            return result;
        }

        /// <summary>
        /// Records a posting failure, but only for an entry still in Posting, storing the message
        /// that UnPostRefundBatchEntry later clears.
        /// </summary>
        private bool MarkRefundBatchEntryExceptionRaised(Guid refundBatchEntryId, string exceptionMessage,
        ServiceHeader serviceHeader)
        {
            var result = false;
            if (refundBatchEntryId == Guid.Empty)
                return result;

            using (IDbContextScope scope = _dbContextScopeFactory.Create())
            {
                RefundBatchEntry refundBatchEntry = _refundBatchEntryRepository.Get(refundBatchEntryId, serviceHeader);
                if (refundBatchEntry == null || refundBatchEntry.Status != (byte)RefundBatchEntryStatus.Posting)
                    return result;

                refundBatchEntry.Status = (byte)RefundBatchEntryStatus.ExceptionRaised;
                refundBatchEntry.ExceptionMessage = exceptionMessage;

                result = scope.SaveChanges(serviceHeader) > 0;
            }

            return result;
        }

        private bool PerformInternalSettlement(RefundBatchDTO refundBatchDTO, RefundBatchEntryDTO refundBatchEntryDTO,
        int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            if (_refundNotificationAppService.MarkRefundNotificationSettled(refundBatchEntryDTO, serviceHeader))
            {
                var journals = new List<Journal>();
            }

            return result;
        }
    }
}
