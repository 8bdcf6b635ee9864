/*
 * Manages withdrawal settlement batches, from creation to the settlement of each entry. A batch
 * moves from Pending through Audited or Deferred to Authorized, Deferred or Rejected. Entries link
 * the batch to withdrawal notifications, and every add or remove also sets or clears the
 * notification's IsBatched, BatchNumber and BatchedBy values. Authorizing a batch publishes its
 * entry ids to the broker. Each published entry then comes back through
 * PostWithdrawalSettlementBatchEntry, which moves it from Captured to Busy and runs
 * PerformInternalSettlement. That step consolidates balances, nets off loans, pays out to savings,
 * posts charges and updates membership; on failure the entry goes to ProcessingException until
 * UnPostWithdrawalSettlementBatchEntry resets and republishes it.
 */
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Dapper;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalNotificationAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchAgg;
using Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementBatchEntryAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using LazyCache;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Application.MainBoundedContext.RegistryModule.Services
{
    public class WithdrawalSettlementBatchAppService : IWithdrawalSettlementBatchAppService
    {
        #region Fields
        /// <summary>
        /// Source of unit-of-work scopes. Methods that write use Create and call SaveChanges before
        /// the scope is disposed; methods that only read use CreateReadOnly.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<WithdrawalSettlementBatch> _withdrawalSettlementBatchRepository;
        private readonly IRepository<WithdrawalSettlementBatchEntry> _withdrawalSettlementBatchEntryRepository;
        private readonly IRepository<WithdrawalNotification> _withdrawalNotificationRepository;
        /// <summary>
        /// Marks notifications settled, resets a settlement when an entry is unposted, and stores
        /// the per-account settlement records built during posting.
        /// </summary>
        private readonly IWithdrawalNotificationAppService _withdrawalNotificationAppService;
        private readonly IWithdrawalSettlementModeAppService _withdrawalSettlementModeAppService;
        private readonly Application.MainBoundedContext.AdministrationModule.Services.IPostingPeriodAppService _postingPeriodAppService;
        private readonly ICustomerAppService _customerAppService;
        private readonly Application.MainBoundedContext.AccountsModule.Services.ICustomerAccountAppService _customerAccountAppService;
        private readonly Application.MainBoundedContext.AccountsModule.Services.ICommissionAppService _commissionAppService;
        /// <summary>
        /// Builds the double entries for each journal and persists them in groups through BulkSave;
        /// PerformInternalSettlement is its only user here.
        /// </summary>
        private readonly Application.MainBoundedContext.Services.IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Used only for the bulk insert of new batch entries in
        /// UpdateWithdrawalSettlementBatchEntries.
        /// </summary>
        private readonly Application.MainBoundedContext.Services.ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Publishes batch entry ids for background settlement, both when a batch is authorized and
        /// when a failed entry is unposted.
        /// </summary>
        private readonly Application.MainBoundedContext.Services.IBrokerService _brokerService;
        /// <summary>
        /// Fills the document-management links on entry DTOs each time entry lists or pages are
        /// read.
        /// </summary>
        private readonly Application.MainBoundedContext.ThirdPartyModule.Services.IEdmsProxyService _edmsProxyService;
        /// <summary>
        /// Backs only FindCachedWithdrawalSettlementBatch, where batches are cached per application
        /// domain and batch id.
        /// </summary>
        private readonly IAppCache _appCache;
        /// <summary>
        /// Number format whose currency symbol is blank, so currency formatting done through it
        /// prints amounts with no symbol.
        /// </summary>
        private readonly System.Globalization.NumberFormatInfo _nfi;
        #endregion

        #region Constructors
        /// <summary>
        /// Every dependency is required. A null argument throws ArgumentNullException naming that
        /// parameter, and all checks run before any field is assigned, so a half-built service is
        /// never left behind.
        /// </summary>
        public WithdrawalSettlementBatchAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<WithdrawalSettlementBatch> withdrawalSettlementBatchRepository,
            IRepository<WithdrawalSettlementBatchEntry> withdrawalSettlementBatchEntryRepository,
            IRepository<WithdrawalNotification> withdrawalNotificationRepository,
            IWithdrawalNotificationAppService withdrawalNotificationAppService,
            IWithdrawalSettlementModeAppService withdrawalSettlementModeAppService,
            Application.MainBoundedContext.AdministrationModule.Services.IPostingPeriodAppService postingPeriodAppService,
            ICustomerAppService customerAppService,
            Application.MainBoundedContext.AccountsModule.Services.ICustomerAccountAppService customerAccountAppService,
            Application.MainBoundedContext.AccountsModule.Services.ICommissionAppService commissionAppService,
            Application.MainBoundedContext.Services.IJournalEntryPostingService journalEntryPostingService,
            Application.MainBoundedContext.Services.ISqlCommandAppService sqlCommandAppService,
            Application.MainBoundedContext.Services.IBrokerService brokerService,
            Application.MainBoundedContext.ThirdPartyModule.Services.IEdmsProxyService edmsProxyService,
            IAppCache appCache)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (withdrawalSettlementBatchRepository == null)
                throw new ArgumentNullException("withdrawalSettlementBatchRepository");
            if (withdrawalSettlementBatchEntryRepository == null)
                throw new ArgumentNullException("withdrawalSettlementBatchEntryRepository");
            if (withdrawalNotificationRepository == null)
                throw new ArgumentNullException("withdrawalNotificationRepository");
            if (withdrawalNotificationAppService == null)
                throw new ArgumentNullException("withdrawalNotificationAppService");
            if (withdrawalSettlementModeAppService == null)
                throw new ArgumentNullException("withdrawalSettlementModeAppService");
            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");
            if (customerAppService == null)
                throw new ArgumentNullException("customerAppService");
            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");
            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");
            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");
            if (commissionAppService == null)
                throw new ArgumentNullException("commissionAppService");
            if (brokerService == null)
                throw new ArgumentNullException("brokerService");
            if (edmsProxyService == null)
                throw new ArgumentNullException("edmsProxyService");
            if (appCache == null)
                throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _withdrawalSettlementBatchRepository = withdrawalSettlementBatchRepository;
            _withdrawalSettlementBatchEntryRepository = withdrawalSettlementBatchEntryRepository;
            _withdrawalNotificationRepository = withdrawalNotificationRepository;
            _withdrawalNotificationAppService = withdrawalNotificationAppService;
            _withdrawalSettlementModeAppService = withdrawalSettlementModeAppService;
            _postingPeriodAppService = postingPeriodAppService;
            _customerAppService = customerAppService;
            _customerAccountAppService = customerAccountAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _sqlCommandAppService = sqlCommandAppService;
            _commissionAppService = commissionAppService;
            _brokerService = brokerService;
            _edmsProxyService = edmsProxyService;
            _appCache = appCache;

            // A fresh NumberFormatInfo starts with invariant-style settings; only the currency
            // symbol is changed, to an empty string.
            _nfi = new System.Globalization.NumberFormatInfo();
            _nfi.CurrencySymbol = string.Empty;
        }
        #endregion

        #region IWithdrawalSettlementBatchAppService Members
        /// <summary>
        /// Returns null for a null DTO. Otherwise it builds the batch through the factory from
        /// branch, category, reference and priority, saves it in its own scope, and returns the
        /// entity projected after SaveChanges.
        /// </summary>
        public DTO.RegistryModule.WithdrawalSettlementBatchDTO AddNewWithdrawalSettlementBatch(DTO.RegistryModule.WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO,
            ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementBatchDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var withdrawalSettlementBatch = WithdrawalSettlementBatchFactory.CreateWithdrawalSettlementBatch(withdrawalSettlementBatchDTO.BranchId, withdrawalSettlementBatchDTO.Category,                        withdrawalSettlementBatchDTO.Reference, withdrawalSettlementBatchDTO.Priority);
                    // New batches start as Pending, one of the two states in which entries can be
                    // added and auditing can begin.
                    withdrawalSettlementBatch.Status = (byte)BatchStatus.Pending;
                    _withdrawalSettlementBatchRepository.Add(withdrawalSettlementBatch, serviceHeader);
                    scope.SaveChanges(serviceHeader);
                    return withdrawalSettlementBatch.ProjectedAs<DTO.RegistryModule.WithdrawalSettlementBatchDTO>();
                }//End Using Scope
            }
            else
                return null;
        }//AddNewWithdrawalSettlementBatch

        /// <summary>
        /// A null DTO or an empty id gives false without opening a scope, and so does an id that
        /// matches no stored batch. Only reference and priority are copied from the DTO.
        /// </summary>
        public bool UpdateWithdrawalSettlementBatch(DTO.RegistryModule.WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementBatchDTO == null || withdrawalSettlementBatchDTO.Id == Guid.Empty)
                return false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementBatch = _withdrawalSettlementBatchRepository.Get(withdrawalSettlementBatchDTO.Id, serviceHeader);
                if (withdrawalSettlementBatch != null)
                {
                    // The status is forced back to Pending whatever it was before, so an edited
                    // batch, even one already Audited, Authorized or Rejected, must pass audit
                    // again before it can be authorized.
                    withdrawalSettlementBatch.Status = (byte)BatchStatus.Pending;
                    withdrawalSettlementBatch.Reference = withdrawalSettlementBatchDTO.Reference;
                    withdrawalSettlementBatch.Priority = (byte)withdrawalSettlementBatchDTO.Priority;
                    // SaveChanges returns the number of rows written, so ">= 0" reports success
                    // even when the values were unchanged and nothing was written.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }//End Using Scope
        }//UpdateWithdrawalSettlementBatch

        /// <summary>
        /// Moves a Pending or Deferred batch to Audited or Deferred and records who did it, when,
        /// and the remarks. Any other starting status, a missing batch or an unknown option gives
        /// false and nothing changes.
        /// </summary>
        public bool AuditWithdrawalSettlementBatch(DTO.RegistryModule.WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO,
            int batchAuditOption, ServiceHeader serviceHeader)
        {
            // batchAuditOption arrives as an int, so Enum.IsDefined rejects values with no
            // BatchAuditOption member before the switch casts it.
            if (withdrawalSettlementBatchDTO == null || !Enum.IsDefined(typeof(BatchAuditOption), batchAuditOption))
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementBatch = _withdrawalSettlementBatchRepository.Get(withdrawalSettlementBatchDTO.Id, serviceHeader);
                // Deferred is accepted here as well as Pending, so a deferred batch can be audited
                // again. The authorization method also accepts Deferred.
                if (withdrawalSettlementBatch == null || !withdrawalSettlementBatch.Status.In(new byte[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                    return false;
                // Both options store the same audit fields; they differ only in the target status.
                // DateTime.Now is local server time.
                switch ((BatchAuditOption)batchAuditOption)
                {
                    case BatchAuditOption.Audit:
                        withdrawalSettlementBatch.Status = (byte)BatchStatus.Audited;
                        withdrawalSettlementBatch.AuditRemarks = withdrawalSettlementBatchDTO.AuditRemarks;
                        withdrawalSettlementBatch.AuditedBy = serviceHeader.ApplicationUserName;
                        withdrawalSettlementBatch.AuditedDate = DateTime.Now;
                        break;
                    case BatchAuditOption.Defer:
                        withdrawalSettlementBatch.Status = (byte)BatchStatus.Deferred;
                        withdrawalSettlementBatch.AuditRemarks = withdrawalSettlementBatchDTO.AuditRemarks;
                        withdrawalSettlementBatch.AuditedBy = serviceHeader.ApplicationUserName;
                        withdrawalSettlementBatch.AuditedDate = DateTime.Now;
                        break;
                }

                // Any change-count, including zero, counts as success.
                return scope.SaveChanges(serviceHeader) >= 0;
            }//End Using Scope
        }//AuditWithdrawalSettlementBatch

        /// <summary>
        /// Authorizes, defers or rejects an Audited or Deferred batch. Before any state change,
        /// every entry's notification must be Verified. Authorizing then publishes the batch's
        /// entry ids to the broker so that each entry is settled in the background.
        /// </summary>
        public bool AuthorizeWithdrawalSettlementBatch(DTO.RegistryModule.WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO,
            int batchAuthOption, ServiceHeader serviceHeader)
        {
            var success = false;

            if (withdrawalSettlementBatchDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption))
                return success;

            // The entries are read in a separate read-only scope before the write scope opens. A
            // batch with no entries yields null and skips the check, so an empty batch can still
            // be authorized.
            var batchEntriesDTO = this.FindWithdrawalSettlementBatchEntries(withdrawalSettlementBatchDTO.Id, serviceHeader);
            if (batchEntriesDTO != null)
            {
                // The exception lists the padded customer serial numbers of every unverified
                // notification, joined with commas, so the caller can see which entries block
                // authorization.
                if (batchEntriesDTO.Any(x => x.WithdrawalNotificationStatus != (byte)DocumentStatus.Verified))
                    throw new InvalidOperationException($"Sorry, but the batch has notifications that have not been verified: {String.Join(",", batchEntriesDTO.Where(x => x.WithdrawalNotificationStatus != (byte)DocumentStatus.Verified).Select(x => x.PaddedWithdrawalNotificationCustomerSerialNumber))}!");
            }

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementBatch = _withdrawalSettlementBatchRepository.Get(withdrawalSettlementBatchDTO.Id, serviceHeader);
                // Only Audited or Deferred batches can be authorized; anything else returns false
                // with no change.
                if (withdrawalSettlementBatch == null || !withdrawalSettlementBatch.Status.In(new byte[] { (byte)BatchStatus.Audited, (byte)BatchStatus.Deferred }))
                    return success;

                switch ((BatchAuthOption)batchAuthOption)
                {
                    case BatchAuthOption.Authorize:
                        withdrawalSettlementBatch.Status = (byte)BatchStatus.Authorized;
                        withdrawalSettlementBatch.AuthorizationRemarks = withdrawalSettlementBatchDTO.AuthorizationRemarks;
                        withdrawalSettlementBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        withdrawalSettlementBatch.AuthorizedDate = DateTime.Now;
                        break;
                    case BatchAuthOption.Defer:
                        withdrawalSettlementBatch.Status = (byte)BatchStatus.Deferred;
                        withdrawalSettlementBatch.AuthorizationRemarks = withdrawalSettlementBatchDTO.AuthorizationRemarks;
                        withdrawalSettlementBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        withdrawalSettlementBatch.AuthorizedDate = DateTime.Now;
                        break;
                    // Rejection also removes every entry of the batch and clears the batched flags
                    // on their notifications. This goes through the overload that works by batch
                    // id, which opens its own scope.
                    case BatchAuthOption.Reject:
                        withdrawalSettlementBatch.Status = (byte)BatchStatus.Rejected;
                        withdrawalSettlementBatch.AuthorizationRemarks = withdrawalSettlementBatchDTO.AuthorizationRemarks;
                        withdrawalSettlementBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                        withdrawalSettlementBatch.AuthorizedDate = DateTime.Now;
                        this.RemoveWithdrawalSettlementBatchEntries(withdrawalSettlementBatch.Id, serviceHeader);
                        break;
                }

                // The status change is saved before any entry is published, so background workers
                // that read the batch can see it as Authorized.
                success = scope.SaveChanges(serviceHeader) >= 0;
                // Defer and Reject stop here; only Authorize sends entries for settlement.
                if (success && batchAuthOption == (int)BatchAuthOption.Authorize)
                {
                    //process the batch entries
                    var sql = $"SELECT TOP {DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1]} Id" +
                            $"{Environment.NewLine}FROM {DefaultSettings.Instance.TablePrefix}Membership{_withdrawalSettlementBatchEntryRepository.Pluralize()}" +
                            $"{Environment.NewLine}WHERE(WithdrawalSettlementBatchId = @WithdrawalSettlementBatchId)";

                    // The batch id is passed as a SQL parameter, not written into the query text.
                    var parameters = new object[] { new SqlParameter("WithdrawalSettlementBatchId", withdrawalSettlementBatchDTO.Id) };
                    var batchEntryIds = _withdrawalSettlementBatchEntryRepository.DatabaseSqlQuery<Guid>(sql, serviceHeader, parameters);

                    if (batchEntryIds != null)
                    {
                        // Each message carries only the entry id and the priority taken from the
                        // incoming DTO, not the stored batch. The posting worker reloads
                        // everything else.
                        var batchEntriesDTOs = batchEntryIds.Select(l => new DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO()
                        {
                            Id = l,
                            WithdrawalSettlementBatchPriority = withdrawalSettlementBatchDTO.Priority
                        });
                        // ToArray forces the lazy Select once, so every id is turned into a DTO
                        // before the broker is called.
                        _brokerService.ProcessWithdrawalSettlementBatchEntries(DMLCommand.Modify, serviceHeader, batchEntriesDTOs.ToArray());
                    }//End Process
                }
            }//End Using Scope
            return success;
        }//AuthorizeWithdrawalSettlementBatch

        /// <summary>
        /// Adds one notification to a batch. Returns null for a null DTO, an unknown batch or an
        /// unknown notification. Throws when the batch is not Pending or Deferred, or when the
        /// notification is already in any batch.
        /// </summary>
        public DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO AddNewWithdrawalSettlementBatchEntry(DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO withdrawalSettlementBatchEntryDTO, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementBatchEntryDTO != null)
            {
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var batch = _withdrawalSettlementBatchRepository.Get(withdrawalSettlementBatchEntryDTO.WithdrawalSettlementBatchId, serviceHeader);

                    if (batch != null)
                    {
                        // Entries can be added only while the batch is Pending or Deferred; the
                        // message names the current status through its enum description.
                        if (!batch.Status.In(new byte[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                            throw new InvalidOperationException($"Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{EnumHelper.GetDescription((BatchStatus)batch.Status)}'.");

                        var withdrawalNotification = _withdrawalNotificationRepository.Get(withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId, serviceHeader);
                        if (withdrawalNotification != null)
                        {
                            //check for dupllicates
                            if (_withdrawalSettlementBatchEntryRepository.AllMatchingCount(WithdrawalSettlementBatchEntrySpecifications.WithdrawalSettlementBatchEntryWithWithdrawalNotificationId(withdrawalNotification.Id), serviceHeader) != 0)
                                throw new InvalidOperationException($"Sorry, but the selected notification has already been batched!");
                            withdrawalNotification.IsBatched = true;
                            // The batch number stored on the notification comes from the incoming
                            // DTO, not from the batch loaded above.
                            withdrawalNotification.BatchNumber = withdrawalSettlementBatchEntryDTO.WithdrawalSettlementBatchBatchNumber;
                            withdrawalNotification.BatchedBy = serviceHeader.ApplicationUserName;

                            //save the batch entry
                            var withdrawalSettlementBatchEntry = WithdrawalSettlementBatchEntryFactory.CreateWithdrawalSettlementBatchEntry(withdrawalSettlementBatchEntryDTO.WithdrawalSettlementBatchId, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId,                                withdrawalSettlementBatchEntryDTO.Reference);
                            // Captured is the only status from which
                            // MarkWithdrawalSettlementBatchEntryPosted lets an entry be settled.
                            withdrawalSettlementBatchEntry.Status = (byte)DocumentStatus.Captured;
                            _withdrawalSettlementBatchEntryRepository.Add(withdrawalSettlementBatchEntry, serviceHeader);
                            // One SaveChanges writes the new entry and the notification's batched
                            // fields together.
                            scope.SaveChanges(serviceHeader);
                            return withdrawalSettlementBatchEntry.ProjectedAs<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>();
                        }

                        return null;
                    }

                    return null;
                }//End Using Scope
            }
            else
                return null;
        }//AddNewWithdrawalSettlementBatchEntry

        /// <summary>
        /// Removes the listed entries and un-batches their notifications in one save. A null list
        /// gives false. Entries with an empty id or no stored row are skipped. Batch status is not
        /// checked here.
        /// </summary>
        public bool RemoveWithdrawalSettlementBatchEntries(List<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO> withdrawalSettlementBatchEntryDTOs, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementBatchEntryDTOs == null)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var withdrawalSettlementBatchEntryDTO in withdrawalSettlementBatchEntryDTOs)
                {
                    if (withdrawalSettlementBatchEntryDTO.Id != Guid.Empty)
                    {
                        var withdrawalSettlementBatchEntry = _withdrawalSettlementBatchEntryRepository.Get(withdrawalSettlementBatchEntryDTO.Id, serviceHeader);
                        if (withdrawalSettlementBatchEntry != null)
                        {
                            // The notification id is read from the removed entity, so the entity
                            // must be loaded first; the DTO's own notification fields are not
                            // used.
                            _withdrawalSettlementBatchEntryRepository.Remove(withdrawalSettlementBatchEntry, serviceHeader);

                            var withdrawalNotification = _withdrawalNotificationRepository.Get(withdrawalSettlementBatchEntry.WithdrawalNotificationId, serviceHeader);
                            if (withdrawalNotification != null)
                            {
                                // Clearing these three fields lets the notification be batched
                                // again, because the duplicate checks count entries by
                                // notification id.
                                withdrawalNotification.IsBatched = false;
                                withdrawalNotification.BatchNumber = 0;
                                withdrawalNotification.BatchedBy = null;
                            }
                        }
                    }
                }//End Batch Entries Loop

                // True whenever SaveChanges returns, even if every item was skipped and nothing
                // changed.
                return scope.SaveChanges(serviceHeader) >= 0;
            }//End Using Scope
        }//RemoveWithdrawalSettlementBatchEntries

        /// <summary>
        /// Removes every entry of a batch, as used by rejection. Returns false when the batch id is
        /// empty or the batch has no entries, because no scope is opened in those cases.
        /// </summary>
        public bool RemoveWithdrawalSettlementBatchEntries(Guid withdrawalSettlementBatchId, ServiceHeader serviceHeader)
        {
            var success = false;

            // Listing goes through FindWithdrawalSettlementBatchEntries, which also builds
            // document links for the DTOs. Only their ids are used here; each entity is then
            // loaded again inside the write scope.
            var batchEntriesDTO = this.FindWithdrawalSettlementBatchEntries(withdrawalSettlementBatchId, serviceHeader);
            if (batchEntriesDTO != null && batchEntriesDTO.Any())
            {
                // A using declaration: the scope is disposed at the end of the enclosing if block,
                // after the SaveChanges below.
                using var scope = _dbContextScopeFactory.Create();
                foreach (var batchEntryDTO in batchEntriesDTO)
                {
                    var batchEntry = _withdrawalSettlementBatchEntryRepository.Get(batchEntryDTO.Id, serviceHeader);
                    if (batchEntry != null)
                    {
                        _withdrawalSettlementBatchEntryRepository.Remove(batchEntry, serviceHeader);
                        var withdrawalNotification = _withdrawalNotificationRepository.Get(batchEntry.WithdrawalNotificationId, serviceHeader);
                        if (withdrawalNotification != null)
                        {
                            withdrawalNotification.IsBatched = false;
                            withdrawalNotification.BatchNumber = 0;
                            withdrawalNotification.BatchedBy = null;
                        }
                    }
                }//End Batch Entries Loop
                success = scope.SaveChanges(serviceHeader) >= 0;
            }
            return success;
        }//RemoveWithdrawalSettlementBatchEntries

        /// <summary>
        /// Changes only the status of an entry, and only upward. The stored status must be
        /// numerically lower than the requested one. An equal or lower value, a missing entry, a
        /// null DTO or an empty id gives false.
        /// </summary>
        public bool UpdateWithdrawalSettlementBatchEntry(DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO withdrawalSettlementBatchEntryDTO, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementBatchEntryDTO == null || withdrawalSettlementBatchEntryDTO.Id == Guid.Empty)
                return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementBatchEntry = _withdrawalSettlementBatchEntryRepository.Get(withdrawalSettlementBatchEntryDTO.Id, serviceHeader);
                // The comparison uses the numeric order of the status values, so the order of
                // DocumentStatus members decides which moves are allowed.
                if (withdrawalSettlementBatchEntry != null && withdrawalSettlementBatchEntry.Status < withdrawalSettlementBatchEntryDTO.Status)
                {
                    withdrawalSettlementBatchEntry.Status = (byte)withdrawalSettlementBatchEntryDTO.Status;
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
                return false;
            }//End Using Scope
        }//UpdateWithdrawalSettlementBatchEntry

        /// <summary>
        /// Adds a list of notifications to a batch in bulk. Only new notifications are added;
        /// existing entries are never removed or changed. Notification flags are saved through the
        /// scope, but the entry rows themselves are written afterwards by a bulk insert.
        /// </summary>
        public bool UpdateWithdrawalSettlementBatchEntries(Guid withdrawalSettlementBatchId, List<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO> withdrawalSettlementBatchEntries,
            ServiceHeader serviceHeader)
        {
            var success = false;

            //add any new batch entries
            if (withdrawalSettlementBatchId != Guid.Empty)
            {
                // Collects the entities to insert. They are never added to the repository, so the
                // scope's SaveChanges does not write them; the bulk insert after the save does.
                var batchEntries = new List<WithdrawalSettlementBatchEntry>();
                using (var scope = _dbContextScopeFactory.Create())
                {
                    var batch = _withdrawalSettlementBatchRepository.Get(withdrawalSettlementBatchId, serviceHeader);
                    if (batch != null)
                    {
                        if (!batch.Status.In(new byte[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred }))
                            throw new InvalidOperationException($"Sorry, but the status of the target batch must be 'Pending/Deferred' - the current status is '{EnumHelper.GetDescription((BatchStatus)batch.Status)}'.");
                        // The existing entries decide the path: if the batch already has entries,
                        // only additions are made; an empty batch takes the New Batch branch.
                        var currentBatchEntriesDTO = this.FindWithdrawalSettlementBatchEntries(withdrawalSettlementBatchId, serviceHeader);
                        if (currentBatchEntriesDTO != null && currentBatchEntriesDTO.Any())
                        {
                            #region Additions/Updates
                            //get existing as well as intersecting batches
                            var existingBatches = from c in (currentBatchEntriesDTO ?? new List<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>()) select c;
                            var updatedBatches = from c in (withdrawalSettlementBatchEntries ?? new List<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>()) select c;
                            var intersectingBatches = existingBatches.Intersect(updatedBatches, new DTO.RegistryModule.WithdrawalSettlementBatchEntryDTOEqualityComparer());
                            var complementBatches = updatedBatches.Except(intersectingBatches, new DTO.RegistryModule.WithdrawalSettlementBatchEntryDTOEqualityComparer());

                            if (complementBatches != null && complementBatches.Any())
                            {
                                var newBatchEntries = new List<WithdrawalSettlementBatchEntry>();
                                foreach (var item in complementBatches)
                                {
                                    // An item is accepted only if its notification is in no batch
                                    // anywhere, has not already been accepted in this call, and
                                    // has the same category as the batch. Items failing any test
                                    // are skipped silently.
                                    if (_withdrawalSettlementBatchEntryRepository.AllMatchingCount(WithdrawalSettlementBatchEntrySpecifications.WithdrawalSettlementBatchEntryWithWithdrawalNotificationId(item.WithdrawalNotificationId), serviceHeader) == 0 &&
                                        !newBatchEntries.Any(x => x.WithdrawalNotificationId == item.WithdrawalNotificationId) &&
                                        batch.Category == item.WithdrawalNotificationCategory)
                                    {
                                        var batchEntry = WithdrawalSettlementBatchEntryFactory.CreateWithdrawalSettlementBatchEntry(withdrawalSettlementBatchId,
                                       item.WithdrawalNotificationId, item.Reference);
                                        // Captured status makes the new entries eligible for
                                        // posting once the batch is authorized.
                                        batchEntry.Status = (byte)DocumentStatus.Captured;
                                        newBatchEntries.Add(batchEntry);
                                    }
                                }//End New Batch Entries Loop

                                if (newBatchEntries.Any())
                                {
                                    foreach (var batchEntry in newBatchEntries)
                                    {
                                        //update corresponding notification
                                        var withdrawalNotification = _withdrawalNotificationRepository.Get(batchEntry.WithdrawalNotificationId, serviceHeader);
                                        if (withdrawalNotification != null)
                                        {
                                            withdrawalNotification.IsBatched = true;
                                            // Here the batch number comes from the stored batch,
                                            // not from the item DTOs.
                                            withdrawalNotification.BatchNumber = batch.BatchNumber;
                                            withdrawalNotification.BatchedBy = serviceHeader.ApplicationUserName;
                                        }
                                    }//End Update Corresponding Notifications Loop
                                    batchEntries.AddRange(newBatchEntries);
                                }//End Save New Batch Entries
                            }
                            #endregion
                        }
                        else
                        {
                            #region New Batch
                            // Same as the additions path, except that this branch does not compare
                            // notification and batch categories.
                            var newBatchEntries = new List<WithdrawalSettlementBatchEntry>();
                            foreach (var item in withdrawalSettlementBatchEntries)
                            {
                                if (_withdrawalSettlementBatchEntryRepository.AllMatchingCount(WithdrawalSettlementBatchEntrySpecifications.WithdrawalSettlementBatchEntryWithWithdrawalNotificationId(item.WithdrawalNotificationId), serviceHeader) == 0
                                    && !newBatchEntries.Any(x => x.WithdrawalNotificationId == item.WithdrawalNotificationId))
                                {
                                    var batchEntry = WithdrawalSettlementBatchEntryFactory.CreateWithdrawalSettlementBatchEntry(withdrawalSettlementBatchId,
                                       item.WithdrawalNotificationId, item.Reference);
                                    batchEntry.Status = (byte)DocumentStatus.Captured;
                                    newBatchEntries.Add(batchEntry);
                                }
                            }//End New Batch Loop

                            if (newBatchEntries.Any())
                            {
                                foreach (var batchEntry in newBatchEntries)
                                {
                                    //update corresponding notification
                                    var withdrawalNotification = _withdrawalNotificationRepository.Get(batchEntry.WithdrawalNotificationId, serviceHeader);
                                    if (withdrawalNotification != null)
                                    {
                                        withdrawalNotification.IsBatched = true;
                                        withdrawalNotification.BatchNumber = batch.BatchNumber;
                                        withdrawalNotification.BatchedBy = serviceHeader.ApplicationUserName;
                                    }
                                }//End Update Corresponding Notifications Loop
                                batchEntries.AddRange(newBatchEntries);
                            }//End Save New Batch Entries
                            #endregion
                        }
                    }
                    // SaveChanges runs even when the batch id matched no batch. In that case
                    // nothing changed, success is true, and the bulk insert below receives an
                    // empty list.
                    success = scope.SaveChanges(serviceHeader) >= 0;
                }//End Using Scope

                if (success)
                {
                    // Maps each new entity to the bulk-copy shape. CreatedBy is set from the
                    // caller's header here, since these rows do not pass through the repository.
                    List<DTO.RegistryModule.WithdrawalSettlementBatchEntryBulkCopyDTO> bcpBatchEntries = new List<DTO.RegistryModule.WithdrawalSettlementBatchEntryBulkCopyDTO>();
                    batchEntries.ForEach(c =>
                    {
                        var bcpBatchEntry = new DTO.RegistryModule.WithdrawalSettlementBatchEntryBulkCopyDTO
                        {
                            Id = c.Id,
                            WithdrawalSettlementBatchId = c.WithdrawalSettlementBatchId,
                            WithdrawalNotificationId = c.WithdrawalNotificationId,
                            Reference = c.Reference,
                            Status = c.Status,
                            CreatedBy = serviceHeader.ApplicationUserName,
                            CreatedDate = c.CreatedDate
                        };
                        bcpBatchEntries.Add(bcpBatchEntry);
                    });

                    // The target table name is built the same way as in the authorization query.
                    // success now reflects only the bulk insert; the notification flags were
                    // already saved above, whatever the insert returns.
                    success = _sqlCommandAppService.BulkInsert<DTO.RegistryModule.WithdrawalSettlementBatchEntryBulkCopyDTO>($"{DefaultSettings.Instance.TablePrefix}Membership{_withdrawalSettlementBatchEntryRepository.Pluralize()}",
                        bcpBatchEntries, serviceHeader);
                }
            }

            // An empty batch id gives false with no database work.
            return success;
        }//UpdateWithdrawalSettlementBatchEntries

        /// <summary>
        /// Settles one batch entry, normally as the broker job published at authorization. Steps:
        /// move the entry from Captured to Busy, reload it, load the batch, posting period and
        /// settlement mode, then run PerformInternalSettlement. Any false result or exception after
        /// the reload leaves the entry in ProcessingException.
        /// </summary>
        public bool PostWithdrawalSettlementBatchEntry(Guid withdrawalSettlementBatchEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var success = false;

            //update the batch entry to busy (updated is in progress)
            if (this.MarkWithdrawalSettlementBatchEntryPosted(withdrawalSettlementBatchEntryId, serviceHeader))
            {
                //retrieve the batch entry
                var withdrawalSettlementBatchEntryDTO = this.FindWithdrawalSettlementBatchEntry(withdrawalSettlementBatchEntryId, serviceHeader);
                // This early return happens before the try block, so an entry that fails here is
                // left in its current status and is not marked ProcessingException.
                if (withdrawalSettlementBatchEntryDTO == null || withdrawalSettlementBatchEntryDTO.Status != (byte)DocumentStatus.Busy)
                    return success;

                // Default message stored on the entry when a step returns false without throwing;
                // a thrown exception replaces it with its own message.
                var exceptionMessage = "The settlement could not be completed.";
                try
                {
                    //get the batch
                    var withdrawalSettlementBatchDTO = this.FindCachedWithdrawalSettlementBatch(withdrawalSettlementBatchEntryDTO.WithdrawalSettlementBatchId, serviceHeader);
                    if (withdrawalSettlementBatchDTO == null)
                        return success;

                    //get the current posting period
                    var postingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                    if (postingPeriodDTO == null)
                        return success;

                    // An entry whose notification has no settlement mode cannot be settled. It is
                    // moved to ProcessingException and false is returned.
                    if (!withdrawalSettlementBatchEntryDTO.WithdrawalNotificationWithdrawalSettlementModeId.HasValue)
                        return success;

                    var withdrawalSettlementModeDTO = _withdrawalSettlementModeAppService.FindWithdrawalSettlementMode(withdrawalSettlementBatchEntryDTO.WithdrawalNotificationWithdrawalSettlementModeId.Value, serviceHeader);
                    if (withdrawalSettlementModeDTO == null)
                        return success;

                    //pass the batch authorizer id as part of the service header
                    serviceHeader.ApplicationUserName = withdrawalSettlementBatchDTO.AuthorizedBy ?? serviceHeader.ApplicationUserName;
                    success = PerformInternalSettlement(withdrawalSettlementBatchDTO, withdrawalSettlementBatchEntryDTO, withdrawalSettlementModeDTO, postingPeriodDTO,
                          moduleNavigationItemCode, serviceHeader);
                }
                catch (Exception ex)
                {
                    // The message is captured for the finally block and the exception is rethrown
                    // unchanged.
                    exceptionMessage = ex.Message;
                    throw;
                }
                finally
                {
                    // Runs on both false results and exceptions. The mark only succeeds while the
                    // entry is still Busy.
                    if (!success)
                        this.MarkWithdrawalSettlementBatchEntryExceptionRaised(withdrawalSettlementBatchEntryId, exceptionMessage, serviceHeader);
                }
            }//End Mark Processing
            return success;
        }//PostWithdrawalSettlementBatchEntry

        /// <summary>
        /// Reopens an entry that failed settlement: its status goes from ProcessingException back
        /// to Captured and its exception message is cleared. The notification's settlement is then
        /// reset and the entry is published again for posting. Entries in any other status give
        /// false.
        /// </summary>
        public bool UnPostWithdrawalSettlementBatchEntry(Guid withdrawalSettlementBatchEntryId, ServiceHeader serviceHeader)
        {
            var success = false;

            //validate parameters
            if (withdrawalSettlementBatchEntryId == Guid.Empty)
                return success;

            // Carries the notification id out of the scope so the reset below can run after the
            // entry change is saved.
            var withdrawalNotificationId = Guid.Empty;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementBatchEntry = _withdrawalSettlementBatchEntryRepository.Get(withdrawalSettlementBatchEntryId, serviceHeader);
                if (withdrawalSettlementBatchEntry != null)
                {
                    if (withdrawalSettlementBatchEntry.Status == (byte)DocumentStatus.ProcessingException)
                    {
                        //store the withdrawal notificationid id to be used for the subsequent opeation
                        withdrawalNotificationId = withdrawalSettlementBatchEntry.WithdrawalNotificationId;
                        withdrawalSettlementBatchEntry.Status = (byte)DocumentStatus.Captured;
                        withdrawalSettlementBatchEntry.ExceptionMessage = null;
                        // Here "> 0" is used, so the status reset counts only if a row was
                        // actually written.
                        success = scope.SaveChanges(serviceHeader) > 0;
                    }
                }//End Mark Withdrawal Notification
            }//End Using

            //attempt to unpost the settlement and also revert the withdrawal notification status
            if (success && _withdrawalNotificationAppService.ResetWithdrawalNotificationSettlement(withdrawalNotificationId, serviceHeader))
            {
                //republish the job to the message broker
                var batchEntryData = new DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO()
                {
                    Id = withdrawalSettlementBatchEntryId
                };
                // Republishing happens only when the status reset and
                // ResetWithdrawalNotificationSettlement both succeed. The returned value reflects
                // only the status reset, so true can come back even when the notification reset
                // failed and nothing was republished.
                _brokerService.ProcessWithdrawalSettlementBatchEntries(DMLCommand.Modify, serviceHeader, batchEntryData);
            }//End Unpost And Revert To Original Status

            return success;
        }//UnPostWithdrawalSettlementBatchEntry

        /// <summary>
        /// Returns every batch, or null rather than an empty list when there are none.
        /// </summary>
        public List<DTO.RegistryModule.WithdrawalSettlementBatchDTO> FindWithdrawalSettlementBatches(ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var withdrawalSettlementBatch = _withdrawalSettlementBatchRepository.GetAll(serviceHeader);
                if (withdrawalSettlementBatch != null && withdrawalSettlementBatch.Any())
                    return withdrawalSettlementBatch.ProjectedAsCollection<DTO.RegistryModule.WithdrawalSettlementBatchDTO>();
                return null;
            }//End Using Scope
        }//FindWithdrawalSettlementBatches

        /// <summary>
        /// A page of batches filtered by the specification over status, date range and text,
        /// ordered by SequentialId. null comes back only when the repository returns no page
        /// object.
        /// </summary>
        public PageCollectionInfo<DTO.RegistryModule.WithdrawalSettlementBatchDTO> FindWithdrawalSettlementBatches(int status, DateTime startDate, DateTime endDate, string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = WithdrawalSettlementBatchSpecifications.WithdrawalSettlementBatchesWithDateRangeAndStatus(startDate, endDate, status, text);
                var sort = new List<string>() { "SequentialId" };
                var pageCollection = _withdrawalSettlementBatchRepository.AllMatchingPaged(specification, pageIndex, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var pagedCollection = pageCollection.PageCollection.ProjectedAsCollection<DTO.RegistryModule.WithdrawalSettlementBatchDTO>();
                    // ItemsCount is the count the repository reports for the filtered query.
                    int itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<DTO.RegistryModule.WithdrawalSettlementBatchDTO>()
                    {
                        PageCollection = pagedCollection,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }//End Using Scope
        }//FindWithdrawalSettlementBatches

        /// <summary>
        /// Same as the overload above, with the branch id added to the filter.
        /// </summary>
        public PageCollectionInfo<DTO.RegistryModule.WithdrawalSettlementBatchDTO> FindWithdrawalSettlementBatches(int status, Guid branchId, DateTime startDate, DateTime endDate, string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = WithdrawalSettlementBatchSpecifications.WithdrawalSettlementBatchesWithDateRangeAndBranch(startDate, endDate, branchId, status, text);
                var sort = new List<string>() { "SequentialId" };
                var pageCollection = _withdrawalSettlementBatchRepository.AllMatchingPaged(specification, pageIndex, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var pagedCollection = pageCollection.PageCollection.ProjectedAsCollection<DTO.RegistryModule.WithdrawalSettlementBatchDTO>();
                    int itemsCount = pageCollection.ItemsCount;
                    return new PageCollectionInfo<DTO.RegistryModule.WithdrawalSettlementBatchDTO>()
                    {
                        PageCollection = pagedCollection,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }//End Using Scope
        }//FindWithdrawalSettlementBatches

        /// <summary>
        /// An empty id or an unknown id both give null.
        /// </summary>
        public DTO.RegistryModule.WithdrawalSettlementBatchDTO FindWithdrawalSettlementBatch(Guid withdrawalSettlementBatchId, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementBatchId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var withdrawalSettlementBatch = _withdrawalSettlementBatchRepository.Get(withdrawalSettlementBatchId, serviceHeader);
                    if (withdrawalSettlementBatch != null)
                        return withdrawalSettlementBatch.ProjectedAs<DTO.RegistryModule.WithdrawalSettlementBatchDTO>();

                    return null;
                }//End Using Scope
            }
            else
                return null;
        }//FindWithdrawalSettlementBatch

        /// <summary>
        /// An empty id or an unknown id both give null. The result is a plain projection with no
        /// document links, unlike the list reads below.
        /// </summary>
        public DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO FindWithdrawalSettlementBatchEntry(Guid withdrawalSettlementBatchEntryId, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementBatchEntryId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var withdrawalSettlementBatchEntry = _withdrawalSettlementBatchEntryRepository.Get(withdrawalSettlementBatchEntryId, serviceHeader);
                    if (withdrawalSettlementBatchEntry != null)
                        return withdrawalSettlementBatchEntry.ProjectedAs<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>();

                    return null;
                }//End Using Scope
            }
            else
                return null;
        }//FindWithdrawalSettlementBatchEntry

        /// <summary>
        /// Cached read of a batch through LazyCache's GetOrAdd. The factory runs only when the key
        /// is absent, and later calls get the stored DTO, so changes to the batch are not seen
        /// until that entry leaves the cache.
        /// </summary>
        public DTO.RegistryModule.WithdrawalSettlementBatchDTO FindCachedWithdrawalSettlementBatch(Guid withdrawalSettlementBatchId, ServiceHeader serviceHeader)
        {
            // The key includes the application domain name so tenants with the same batch id do
            // not share an entry. "D" formats the Guid as 32 hex digits with hyphens.
            var key = $"{serviceHeader.ApplicationDomainName}_WithdrawalSettlementBatch_{withdrawalSettlementBatchId.ToString("D")}";
            return _appCache.GetOrAdd(key, () => this.FindWithdrawalSettlementBatch(withdrawalSettlementBatchId, serviceHeader));
        }//FindCachedWithdrawalSettlementBatch

        /// <summary>
        /// All entries of one batch with document links filled in. An empty id or a batch without
        /// entries gives null, and callers such as authorization and removal rely on that null.
        /// </summary>
        public List<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO> FindWithdrawalSettlementBatchEntries(Guid withdrawalSettlementBatchId, ServiceHeader serviceHeader)
        {
            if (withdrawalSettlementBatchId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = WithdrawalSettlementBatchEntrySpecifications.WithdrawalSettlementBatchEntryWithWithdrawalSettlementBatchId(withdrawalSettlementBatchId);
                    var withdrawalSettlementBatchEntries = _withdrawalSettlementBatchEntryRepository.AllMatching(specification, serviceHeader);
                    if (withdrawalSettlementBatchEntries != null && withdrawalSettlementBatchEntries.Any())
                    {
                        var withdrawalSettlementBatchEntriesDTO = withdrawalSettlementBatchEntries.ProjectedAsCollection<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>();
                        _edmsProxyService.BuildEdmsUrl(serviceHeader, withdrawalSettlementBatchEntriesDTO.ExtendedToArray());
                        return withdrawalSettlementBatchEntriesDTO;
                    }
                    return null;
                }//End Using Scope
            }
            else
                return null;
        }//FindWithdrawalSettlementBatchEntries

        /// <summary>
        /// A page of one batch's entries filtered by status, text and customer filter. TotalItems
        /// counts every entry of the batch with no filter, while ItemsCount counts only matches.
        /// For example, 12 matches in a batch of 40 give StatusEntries "12/40".
        /// </summary>
        public PageCollectionInfo<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO> FindWithdrawalSettlementBatchEntries(Guid withdrawalSettlementBatchId, int status, string text,
            int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = WithdrawalSettlementBatchEntrySpecifications.WithdrawalSettlementBatchEntryWithWithdrawalSettlementBatchId(withdrawalSettlementBatchId, status, text, customerFilter);
                var sort = new List<string>() { "SequentialId" };
                var pageCollection = _withdrawalSettlementBatchEntryRepository.AllMatchingPaged(specification, pageIndex, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var pagedCollection = pageCollection.PageCollection.ProjectedAsCollection<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>();
                    int itemsCount = pageCollection.ItemsCount;
                    // This count uses the batch-only specification, so it does not change with the
                    // status, text or customer filters.
                    int totalItems = _withdrawalSettlementBatchEntryRepository.AllMatchingCount(WithdrawalSettlementBatchEntrySpecifications.WithdrawalSettlementBatchEntryWithWithdrawalSettlementBatchId(withdrawalSettlementBatchId), serviceHeader);
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, pagedCollection.ExtendedToArray());
                    return new PageCollectionInfo<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>()
                    {
                        PageCollection = pagedCollection,
                        ItemsCount = itemsCount,
                        TotalItems = totalItems,
                        StatusEntries = $"{itemsCount}/{totalItems}"
                    };
                }
                return null;
            }//End Using Scope
        }//FindWithdrawalSettlementBatchEntries

        /// <summary>
        /// Picks up to pageSize entries matching the queable specification for daysCap, through the
        /// repository's random selection, with document links filled in.
        /// </summary>
        public PageCollectionInfo<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO> FindQueableWithdrawalSettlementBatchEntries(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly())
            {
                var specification = WithdrawalSettlementBatchEntrySpecifications.QueableWithdrawalSettlementBatchEntries(daysCap);
                var sort = new List<string>() { "SequentialId" };
                var pageCollection = _withdrawalSettlementBatchEntryRepository.AllMatchingRandom(specification, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var pagedCollection = pageCollection.PageCollection.ProjectedAsCollection<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>();
                    int itemsCount = pageCollection.ItemsCount;
                    _edmsProxyService.BuildEdmsUrl(serviceHeader, pagedCollection.ExtendedToArray());
                    return new PageCollectionInfo<DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO>()
                    {
                        PageCollection = pagedCollection,
                        ItemsCount = itemsCount
                    };
                }
                return null;
            }//End Using Scope
        }//FindQueableWithdrawalSettlementBatchEntries
        #endregion

        #region Helper Operations
        /// <summary>
        /// Moves an entry from Captured to Busy. The Busy status is what
        /// PostWithdrawalSettlementBatchEntry checks after reloading, and the only status
        /// MarkWithdrawalSettlementBatchEntryExceptionRaised accepts.
        /// </summary>
        private bool MarkWithdrawalSettlementBatchEntryPosted(Guid withdrawalSettlementBatchEntryId, ServiceHeader serviceHeader)
        {
            var success = false;

            //validate parameters
            if (withdrawalSettlementBatchEntryId == Guid.Empty)
                return success;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementBatchEntry = _withdrawalSettlementBatchEntryRepository.Get(withdrawalSettlementBatchEntryId, serviceHeader);
                if (withdrawalSettlementBatchEntry != null)
                {
                    // Any status other than Captured gives false, so an entry already being
                    // posted, or already done, is not processed a second time by this path.
                    if (withdrawalSettlementBatchEntry.Status != (byte)DocumentStatus.Captured)
                        return success;
                    withdrawalSettlementBatchEntry.Status = (byte)DocumentStatus.Busy;
                    // "> 0" means the move counts only if a row was written.
                    success = scope.SaveChanges(serviceHeader) > 0;
                }
            }//End Using

            return success;
        }//MarkWithdrawalSettlementBatchEntryPosted

        /// <summary>
        /// Records a failed settlement: moves a Busy entry to ProcessingException and stores the
        /// message, which UnPostWithdrawalSettlementBatchEntry later clears.
        /// </summary>
        private bool MarkWithdrawalSettlementBatchEntryExceptionRaised(Guid withdrawalSettlementBatchEntryId, string exceptionMessage, ServiceHeader serviceHeader)
        {
            var success = false;

            //validate parameters
            if (withdrawalSettlementBatchEntryId == Guid.Empty)
                return success;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var withdrawalSettlementBatchEntry = _withdrawalSettlementBatchEntryRepository.Get(withdrawalSettlementBatchEntryId, serviceHeader);
                if (withdrawalSettlementBatchEntry != null)
                {
                    // Only Busy entries are marked; if the status has changed since posting began,
                    // the message is dropped and false is returned.
                    if (withdrawalSettlementBatchEntry.Status != (byte)DocumentStatus.Busy)
                        return success;
                    withdrawalSettlementBatchEntry.Status = (byte)DocumentStatus.ProcessingException;
                    withdrawalSettlementBatchEntry.ExceptionMessage = exceptionMessage;
                    success = scope.SaveChanges(serviceHeader) > 0;
                }
            }//End Using

            return success;
        }//MarkWithdrawalSettlementBatchEntryExceptionRaised

        /// <summary>
        /// Performs the actual settlement (queued job)
        /// </summary>
        private bool PerformInternalSettlement(DTO.RegistryModule.WithdrawalSettlementBatchDTO withdrawalSettlementBatchDTO,
             DTO.RegistryModule.WithdrawalSettlementBatchEntryDTO withdrawalSettlementBatchEntryDTO, DTO.RegistryModule.WithdrawalSettlementModeDTO withdrawalSettlementModeDTO,
            PostingPeriodDTO postingPeriodDTO, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            // Settles one entry in this order: ensure the main consolidation account and a savings
            // payout account exist, mark the notification settled, move savings and refundable
            // investment balances into the main account, net off loans, transfer what is left to
            // savings with charges, and for invoice terminations clear the remaining loan
            // balances. The settlement records and membership status are saved last.
            var success = false;

            //get the main customer account
            CustomerAccountDTO mainCustomerAccountDTO = null, customerSavingsAccountDTO = null;
            // The main account is the customer's account for the mode's consolidation investment
            // product; when several exist, the first returned is used.
            var mainCustomerAccountsDTO = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCustomerId,
                withdrawalSettlementModeDTO.ConsolidationInvestmentProductId, serviceHeader);

            if (mainCustomerAccountsDTO != null && mainCustomerAccountsDTO.Any())
            {
                mainCustomerAccountDTO = mainCustomerAccountsDTO.First();
            }//End Get Main Customer Account
            else
            {
                //generate main account
                var newCustomerAccountDTO = new CustomerAccountDTO()
                {
                    BranchId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId,
                    CustomerId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCustomerId,
                    CustomerAccountTypeProductCode = (byte)ProductCode.Investment,
                    CustomerAccountTypeTargetProductId = withdrawalSettlementModeDTO.ConsolidationInvestmentProductId,
                    CustomerAccountTypeTargetProductCode = withdrawalSettlementModeDTO.ConsolidationInvestmentProductCode,
                    Status = (byte)CustomerAccountStatus.Normal,
                    RecordStatus = (byte)RecordStatus.Approved
                };

                // With no such account, one is created as Normal and Approved. If creation returns
                // null, the main account stays null and settlement stops at the check below.
                newCustomerAccountDTO = _customerAccountAppService.AddNewCustomerAccount(newCustomerAccountDTO, serviceHeader);
                if (newCustomerAccountDTO != null)
                {
                    mainCustomerAccountDTO = newCustomerAccountDTO;
                }
            }//End Generate Main Account

            //get customer savings account
            var customerAccountsDTO = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCustomerId,
                withdrawalSettlementModeDTO.SavingsProductId, serviceHeader);

            //try get an open account
            if (customerAccountsDTO != null && customerAccountsDTO.Any(x => ((CustomerAccountStatus)x.Status) != CustomerAccountStatus.Closed))
            {
                // Closed savings accounts are passed over; the first account that is not Closed
                // receives the payout.
                customerSavingsAccountDTO = customerAccountsDTO.Where(x => ((CustomerAccountStatus)x.Status) != CustomerAccountStatus.Closed).FirstOrDefault();
            }
            else //generate savings account
            {
                var newCustomerAccountDTO = new CustomerAccountDTO()
                {
                    BranchId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId,
                    CustomerId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCustomerId,
                    CustomerAccountTypeProductCode = (byte)ProductCode.Savings,
                    CustomerAccountTypeTargetProductId = withdrawalSettlementModeDTO.SavingsProductId,
                    CustomerAccountTypeTargetProductCode = withdrawalSettlementModeDTO.SavingsProductCode,
                    CustomerAccountTypeTargetProductPermitMultipleCustomerAccounts = withdrawalSettlementModeDTO.SavingsProductPermitMultipleCustomerAccounts,
                    Status = (byte)CustomerAccountStatus.Normal
                };

                // If every savings account is Closed, or none exists, a new one is created using
                // the product's rule on multiple accounts. Unlike the main account, no record
                // status is set here.
                newCustomerAccountDTO = _customerAccountAppService.AddNewCustomerAccount(newCustomerAccountDTO, serviceHeader);
                if (newCustomerAccountDTO != null)
                {
                    customerSavingsAccountDTO = newCustomerAccountDTO;
                }
            }//End Get/Generate Customer Account

            // Without both accounts nothing is posted and false is returned, which the caller
            // records as a processing exception.
            if (mainCustomerAccountDTO != null && customerSavingsAccountDTO != null)
            {
                //mark notification as settled
                if (_withdrawalNotificationAppService.MarkWithdrawalNotificationSettled(withdrawalSettlementBatchEntryDTO, serviceHeader))
                {
                    // The notification is marked settled before any journal is posted. If that
                    // mark fails, nothing else runs and false is returned. The journals list is
                    // replaced for each later phase.
                    var journals = new List<Journal>();
                    var withdrawalSettlementDTOs = new List<DTO.RegistryModule.WithdrawalSettlementDTO>();

                    //create journal
                    var transactionTitle = $"{withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCategoryDescription}-Membership Withdrawal Settlement";
                    // These strings label every journal and settlement record below: the batch
                    // reference with the notification's reference description, the padded
                    // notification serial with its remarks, and the padded batch number.
                    var secondaryDescription = $"{withdrawalSettlementBatchDTO.Reference}-{withdrawalSettlementBatchEntryDTO.WithdrawalNotificationTransactionReferenceDescription}";
                    var reference = $"Termination#{withdrawalSettlementBatchEntryDTO.PaddedWithdrawalNotificationSerialNumber} - {withdrawalSettlementBatchEntryDTO.WithdrawalNotificationRemarks}";
                    var remarks = $"Batch#{withdrawalSettlementBatchDTO.PaddedBatchNumber}";
                    // Set only after all phases finish without throwing; the finally block uses it
                    // to decide whether membership status is changed.
                    var settlementCompleted = false;

                    try
                    {
                        //update the customer account
                        _customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO>() { mainCustomerAccountDTO, customerSavingsAccountDTO }, serviceHeader, true);

                        #region Consolidation Netting

                        #region Unconsolidated Balance
                        // When the mode charges on the unconsolidated balance, this keeps the main
                        // account's balance from before consolidation. "BookBalance * -1 < 0"
                        // holds only for a positive balance: 1,500 is kept, while 0 or -200 leaves
                        // the value at zero.
                        decimal customerUnconsolidatedBalance = default;
                        if (withdrawalSettlementBatchEntryDTO.WithdrawalNotificationWithdrawalSettlementModeChargeUnconsolidatedBalance)
                        {
                            _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { mainCustomerAccountDTO }, serviceHeader);
                            if (((mainCustomerAccountDTO.BookBalance * -1) < 0))
                            {
                                customerUnconsolidatedBalance = mainCustomerAccountDTO.BookBalance;
                            }
                        }
                        #endregion

                        #region Scheme Customer Accounts
                        // Every savings and investment account of the customer is a candidate,
                        // including the payout savings account. Any balance on that account is
                        // swept into the main account here and later paid back out with the rest.
                        var customerAccountsCandidateDTOs = _customerAccountAppService.FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(
                                      withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCustomerId, new int[] { (int)ProductCode.Savings, (int)ProductCode.Investment }, serviceHeader);
                        // Everything after this check, including netting, transfer and
                        // termination, runs only when the customer has at least one savings or
                        // investment account.
                        if (customerAccountsCandidateDTOs != null && customerAccountsCandidateDTOs.Any())
                        {
                            _customerAccountAppService.FetchCustomerAccountsProductDescription(customerAccountsCandidateDTOs, serviceHeader, true);
                            _customerAccountAppService.FetchCustomerAccountBalances(customerAccountsCandidateDTOs, serviceHeader);
                            foreach (var customerAccountCandidateDTO in customerAccountsCandidateDTOs)
                            {
                                // The main account is skipped so it is never consolidated into
                                // itself.
                                if (customerAccountCandidateDTO.Id == mainCustomerAccountDTO.Id) continue;

                                var amount = default(decimal);
                                // Savings accounts give their available balance; investment
                                // accounts give their book balance only when the product is
                                // refundable; any other product code gives zero.
                                switch ((ProductCode)customerAccountCandidateDTO.CustomerAccountTypeProductCode)
                                {
                                    case ProductCode.Savings:
                                        amount = customerAccountCandidateDTO.AvailableBalance;
                                        break;
                                    case ProductCode.Investment:
                                        if (customerAccountCandidateDTO.CustomerAccountTypeTargetProductIsRefundable)
                                            amount = customerAccountCandidateDTO.BookBalance;
                                        break;
                                }

                                // Only positive amounts are consolidated. A zero or negative
                                // balance produces no journal.
                                if ((amount * -1 < 0))
                                {
                                    var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                        $"{transactionTitle}", $"Funds Consolidation - {secondaryDescription}", reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                    // The main account takes the first position, the same position
                                    // the tariff posting below uses for its credit account, and
                                    // the candidate takes the second.
                                    _journalEntryPostingService.PerformDoubleEntry(journal, mainCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                        customerAccountCandidateDTO.CustomerAccountTypeTargetProductChartOfAccountId, mainCustomerAccountDTO, customerAccountCandidateDTO,
                                        null, null, $"{remarks} - Consolidation From {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription} To {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                    journals.Add(journal);
                                }
                            }

                            // Consolidation journals are saved as one group before the main
                            // balance is read again, so the netting below works from the
                            // consolidated figure.
                            _journalEntryPostingService.BulkSave(serviceHeader, cb => { }, journals);
                        #endregion

                            //update the customer account
                            _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { mainCustomerAccountDTO }, serviceHeader);

                            #region Loan Balances Net Off
                            // Netting runs only when the consolidated main balance is positive and
                            // the settlement mode does not suppress netting off.
                            if (((mainCustomerAccountDTO.BookBalance * -1) < 0) && !withdrawalSettlementBatchEntryDTO.WithdrawalNotificationWithdrawalSettlementModeSuppressNettingOff)
                            {
                                var customerAccountsLoanCandidateDTOs = _customerAccountAppService.FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(
                                            withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCustomerId, new int[] { (int)ProductCode.Loan }, serviceHeader);
                                if (customerAccountsLoanCandidateDTOs != null && customerAccountsLoanCandidateDTOs.Any())
                                {
                                    journals = new List<Journal>();
                                    // balance is what remains to spend; totalAvailableBalance is a
                                    // running total of amounts already allocated. Penalty is taken
                                    // first, then interest, then principal, each pass covering
                                    // every loan account in turn.
                                    var balance = mainCustomerAccountDTO.BookBalance;
                                    var totalAvailableBalance = decimal.Zero;

                                    _customerAccountAppService.FetchCustomerAccountsProductDescription(customerAccountsLoanCandidateDTOs, serviceHeader, true);
                                    _customerAccountAppService.FetchCustomerAccountBalances(customerAccountsLoanCandidateDTOs, serviceHeader);

                                    #region Y Penalty
                                    foreach (var customerAccountCandidateDTO in customerAccountsLoanCandidateDTOs)
                                    {
                                        // Loan balances count as owed when negative, so the owed
                                        // amount is the negated balance, or zero when the balance
                                        // is not below zero.
                                        var amount = ((customerAccountCandidateDTO.PenaltyBalance * -1) > 0) ? (customerAccountCandidateDTO.PenaltyBalance * -1) : decimal.Zero;
                                        totalAvailableBalance += amount;
                                        // Capping trace: main 1,000, penalties 300 and 500,
                                        // interest 400. The first penalty takes 300, leaving 700.
                                        // The second penalty takes 500, capped at 700, leaving
                                        // 200. The interest is capped to 200, leaving 0, and every
                                        // later amount becomes 0.
                                        if ((balance - totalAvailableBalance) < 0)
                                        {
                                            totalAvailableBalance -= amount;
                                            var availableBalance = (balance * -1) > 0 ? decimal.Zero : balance;
                                            amount = Math.Min(amount, availableBalance);
                                            totalAvailableBalance += amount;
                                        }

                                        // A penalty journal is posted only when the product has a
                                        // penalty receivable chart account. The settlement record
                                        // and the balance reduction below still happen when it is
                                        // missing.
                                        if (customerAccountCandidateDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.HasValue && customerAccountCandidateDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value != Guid.Empty)
                                        {
                                            var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                                $"Penalty Balance Net Off - {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription}", $"Penalty Balance Net Off - {secondaryDescription}", 
                                                reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                            _journalEntryPostingService.PerformDoubleEntry(journal, customerAccountCandidateDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value, 
                                                mainCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountCandidateDTO, mainCustomerAccountDTO,
                                                null, null, $"{remarks} - Penalty Balance Net Off From {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                            journals.Add(journal);
                                        }

                                        // The penalty amount is stored in the Interest field of
                                        // the settlement record, as it is in the termination
                                        // section.
                                        withdrawalSettlementDTOs.Add(new DTO.RegistryModule.WithdrawalSettlementDTO()
                                        {
                                            WithdrawalNotificationId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId,
                                            CustomerAccountId = customerAccountCandidateDTO.Id,
                                            Interest = amount,
                                            CarryForwards = customerAccountCandidateDTO.CarryForwardsBalance,
                                            Reference = $"{reference} - {remarks} - Penalty Balance Net Off From {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}"
                                        });

                                        // Reducing balance here is what caps later penalty,
                                        // interest and principal amounts in this method.
                                        balance -= amount;
                                    }
                                    #endregion

                                    #region Y Interest
                                    foreach (var customerAccountCandidateDTO in customerAccountsLoanCandidateDTOs)
                                    {
                                        //cut down the amount - forward logic
                                        var amount = ((customerAccountCandidateDTO.InterestBalance * -1) > 0) ? (customerAccountCandidateDTO.InterestBalance * -1) : decimal.Zero;
                                        totalAvailableBalance += amount;
                                        if ((balance - totalAvailableBalance) < 0)
                                        {
                                            totalAvailableBalance -= amount;
                                            var availableBalance = (balance * -1) > 0 ? decimal.Zero : balance;
                                            amount = Math.Min(amount, availableBalance);
                                            totalAvailableBalance += amount;
                                        }

                                        //interest reversal deductions
                                        var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                           $"Interest Balance Net Off - {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription}", $"Interest Balance Net Off - {secondaryDescription}", 
                                           reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                        // First interest journal: the loan's interest receivable
                                        // account against the main account. The journal is created
                                        // even when the amount is zero.
                                        _journalEntryPostingService.PerformDoubleEntry(journal, customerAccountCandidateDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, 
                                            mainCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountCandidateDTO, mainCustomerAccountDTO,
                                            null, null, $"{remarks} - Interest Balance Net Off From {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                        journals.Add(journal);

                                        //reinstate the income
                                        journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                         $"Interest Balance Net Off - {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription}", $"Interest Balance Net Off - {secondaryDescription}", 
                                         reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                        // Second interest journal, for the same amount, between
                                        // the loan's interest received and interest charged
                                        // accounts. It uses the overload that takes a balance
                                        // type, Brought, in place of a second customer account.
                                        _journalEntryPostingService.PerformDoubleEntry(journal, customerAccountCandidateDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId, 
                                            customerAccountCandidateDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId, customerAccountCandidateDTO, (int)Enumerations.BalanceType.Brought,
                                            null, null, $"{remarks} - Interest Balance Net Off From {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                        journals.Add(journal);

                                        withdrawalSettlementDTOs.Add(new DTO.RegistryModule.WithdrawalSettlementDTO()
                                        {
                                            WithdrawalNotificationId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId,
                                            CustomerAccountId = customerAccountCandidateDTO.Id,
                                            Interest = amount,
                                            CarryForwards = customerAccountCandidateDTO.CarryForwardsBalance,
                                            Reference = $"{reference} - {remarks} - Interest Balance Net Off From {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}"
                                        });

                                        balance -= amount;
                                    }
                                    #endregion

                                    #region X Principal
                                    foreach (var customerAccountCandidateDTO in customerAccountsLoanCandidateDTOs)
                                    {
                                        // Principal is netted last, so it only gets what penalty
                                        // and interest have left of the main balance.
                                        var amount = ((customerAccountCandidateDTO.PrincipalBalance * -1) > 0) ? (customerAccountCandidateDTO.PrincipalBalance * -1) : decimal.Zero;
                                        totalAvailableBalance += amount;
                                        if ((balance - totalAvailableBalance) < 0)
                                        {
                                            totalAvailableBalance -= amount;
                                            var availableBalance = (balance * -1) > 0 ? decimal.Zero : balance;
                                            amount = Math.Min(amount, availableBalance);
                                            totalAvailableBalance += amount;
                                        }

                                        var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                            $"Principal Balance Net Off - {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription}", $"Principal Balance Net Off - {secondaryDescription}",
                                            reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                        // The loan's own product chart account takes the first
                                        // position and the main account the second, so the
                                        // repayment comes from the consolidated funds.
                                        _journalEntryPostingService.PerformDoubleEntry(journal, customerAccountCandidateDTO.CustomerAccountTypeTargetProductChartOfAccountId, 
                                            mainCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountCandidateDTO, mainCustomerAccountDTO,
                                            null, null, $"{remarks} - Principal Balance Net Off From {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                        journals.Add(journal);

                                        withdrawalSettlementDTOs.Add(new DTO.RegistryModule.WithdrawalSettlementDTO()
                                        {
                                            WithdrawalNotificationId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId,
                                            CustomerAccountId = customerAccountCandidateDTO.Id,
                                            Principal = amount,
                                            CarryForwards = customerAccountCandidateDTO.CarryForwardsBalance,
                                            Reference = $"{reference} - {remarks} - Principal Balance Nett Off From {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}"
                                        });

                                        balance -= amount;
                                    }
                                    #endregion

                                    // All netting journals are saved together, separately from the
                                    // consolidation group, before the main balance is read again.
                                    _journalEntryPostingService.BulkSave(serviceHeader, cb => { }, journals);
                                }
                            }
                            #endregion

                            #region X Transfer Funds To Customer Savings Account
                            //update the customer account
                            _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { mainCustomerAccountDTO }, serviceHeader);
                            // Whatever positive balance remains on the main account after netting
                            // is paid out to the savings account; a zero or negative remainder
                            // skips both the transfer and the charges.
                            if (((mainCustomerAccountDTO.BookBalance * -1) < 0))
                            {
                                journals = new List<Journal>();
                                // Unlike the other journals here, this one carries the
                                // notification id in the fourth argument, and its amount is the
                                // whole remaining main balance.
                                var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId,
                                    withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId, mainCustomerAccountDTO.BookBalance,
                                    $"{transactionTitle}", $"Net Funds Transfer - {secondaryDescription}", reference,
                                    moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);
                                // The savings account takes the first position and the main
                                // account the second, moving the remainder out of the
                                // consolidation account.
                                _journalEntryPostingService.PerformDoubleEntry(journal, customerSavingsAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                        mainCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerSavingsAccountDTO, mainCustomerAccountDTO,
                                        null, null, $"{remarks} - Net Funds Transfer From {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription} To {customerSavingsAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                journals.Add(journal);

                                //process any charges
                                var chargeableBalance = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationWithdrawalSettlementModeChargeUnconsolidatedBalance ? customerUnconsolidatedBalance : mainCustomerAccountDTO.BookBalance;
                                // Charges are computed on the pre-consolidation main balance when
                                // the mode says so, otherwise on the balance just transferred.
                                // Example: 1,500 before consolidation and 900 after netting give
                                // tariffs on 1,500 with the flag set and on 900 without it.
                                _commissionAppService.ComputeTariffsByWithdrawalSettlementModeId(withdrawalSettlementModeDTO.Id, chargeableBalance, customerSavingsAccountDTO, serviceHeader, true)
                                    .ForEach(tariff =>
                                   {
                                       // Each tariff journal passes the transfer journal's id as
                                       // its first argument and the tariff type as its last. Both
                                       // sides of its double entry use the savings account, with
                                       // the tariff's own credit and debit chart accounts.
                                       var commissionJournal = JournalFactory.CreateJournal(journal.Id, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId,
                                       withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId, tariff.Amount, tariff.Description, secondaryDescription, reference, moduleNavigationItemCode,
                                       (byte)DocumentType.Journal, null, serviceHeader, tariff.Type);
                                       _journalEntryPostingService.PerformDoubleEntry(commissionJournal, tariff.CreditGLAccountId, tariff.DebitGLAccountId, customerSavingsAccountDTO, customerSavingsAccountDTO,
                                           null, null, remarks);
                                       journals.Add(commissionJournal);
                                   });

                                // The payout record holds the transferred amount as Principal
                                // against the savings account.
                                withdrawalSettlementDTOs.Add(new DTO.RegistryModule.WithdrawalSettlementDTO()
                                {
                                    WithdrawalNotificationId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId,
                                    CustomerAccountId = customerSavingsAccountDTO.Id,
                                    Principal = mainCustomerAccountDTO.BookBalance,
                                    Reference = $"{reference} - {remarks}"
                                });

                                // The transfer and its tariff journals are saved as one group.
                                _journalEntryPostingService.BulkSave(serviceHeader, cb => { }, journals);
                            }
                            #endregion

                            #region Withdrawal Termination
                            // Termination runs only for the invoice-termination category and only
                            // when netting off is not suppressed; it does not depend on the main
                            // balance being positive.
                            if (withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCategory.In(new int[] { (int)WithdrawalNotificationCategory.InvoiceTermination }) && !withdrawalSettlementBatchEntryDTO.WithdrawalNotificationWithdrawalSettlementModeSuppressNettingOff)
                            {
                                var customerAccountsInvoiceTerminationCandidateDTOs = _customerAccountAppService.FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(
                                            withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCustomerId, new int[] { (int)ProductCode.Loan }, serviceHeader);
                                if (customerAccountsInvoiceTerminationCandidateDTOs != null && customerAccountsInvoiceTerminationCandidateDTOs.Any())
                                {
                                    journals = new List<Journal>();

                                    _customerAccountAppService.FetchCustomerAccountsProductDescription(customerAccountsInvoiceTerminationCandidateDTOs, serviceHeader, true);
                                    _customerAccountAppService.FetchCustomerAccountBalances(customerAccountsInvoiceTerminationCandidateDTOs, serviceHeader);
                                    // Balances are fetched again here, after the netting journals
                                    // were saved. Unlike the netting passes, these amounts are not
                                    // capped against the main balance, so each loan's whole
                                    // penalty, interest and principal moves to the main account.
                                    foreach (var customerAccountCandidateDTO in customerAccountsInvoiceTerminationCandidateDTOs)
                                    {
                                        //NB: Nett off penalty before terminating if any.
                                        var amount = ((customerAccountCandidateDTO.PenaltyBalance * -1) > 0) ? (customerAccountCandidateDTO.PenaltyBalance * -1) : decimal.Zero;
                                        if (customerAccountCandidateDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.HasValue && customerAccountCandidateDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value != Guid.Empty)
                                        {
                                            var journal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                                $"Penalty Balance Transfer - {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription}", $"Penalty Balance Transfer - {secondaryDescription}", 
                                                reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                            _journalEntryPostingService.PerformDoubleEntry(journal, customerAccountCandidateDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value, mainCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountCandidateDTO, mainCustomerAccountDTO,
                                                null, null, $"{remarks} - Penalty Balance Transfer From {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription} To {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                            journals.Add(journal);
                                        }

                                        withdrawalSettlementDTOs.Add(new DTO.RegistryModule.WithdrawalSettlementDTO()
                                        {
                                            WithdrawalNotificationId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId,
                                            CustomerAccountId = customerAccountCandidateDTO.Id,
                                            Interest = amount,
                                            CarryForwards = customerAccountCandidateDTO.CarryForwardsBalance,
                                            Reference = $"{reference} - {remarks} - Penalty Balance Transfer From {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription} To {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}"
                                        });
                                    }

                                    // Interest is handled as in netting: one journal against the
                                    // main account and one between interest received and interest
                                    // charged, both posted even for zero amounts.
                                    foreach (var customerAccountCandidateDTO in customerAccountsInvoiceTerminationCandidateDTOs)
                                    {
                                        //transfer the interest balance
                                        var amount = ((customerAccountCandidateDTO.InterestBalance * -1) > 0) ? (customerAccountCandidateDTO.InterestBalance * -1) : decimal.Zero;
                                        var interestPayableJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                            $"Interest Balance Transfer - {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription}", $"Interest Balance Transfer - {secondaryDescription}", 
                                            reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                        _journalEntryPostingService.PerformDoubleEntry(interestPayableJournal, customerAccountCandidateDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, 
                                            mainCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountCandidateDTO, mainCustomerAccountDTO,
                                            null, null, $"{remarks} - Interest Balance Transfer From {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription} To {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                        journals.Add(interestPayableJournal);

                                        //reinstate the income
                                        var interestReceivedJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                           $"Interest Balance Transfer - {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription}", $"Interest Balance Transfer - {secondaryDescription}", 
                                           reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                        _journalEntryPostingService.PerformDoubleEntry(interestReceivedJournal, customerAccountCandidateDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId, 
                                            customerAccountCandidateDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId, customerAccountCandidateDTO, (int)Enumerations.BalanceType.Brought,
                                            null, null, $"{remarks} - Interest Balance Transfer From {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription} To {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                        journals.Add(interestReceivedJournal);

                                        withdrawalSettlementDTOs.Add(new DTO.RegistryModule.WithdrawalSettlementDTO()
                                        {
                                            WithdrawalNotificationId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId,
                                            CustomerAccountId = customerAccountCandidateDTO.Id,
                                            Interest = amount,
                                            CarryForwards = customerAccountCandidateDTO.CarryForwardsBalance,
                                            Reference = $"{reference} - {remarks} - Interest Balance Transfer From {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription} To {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}"
                                        });
                                    }

                                    // Principal balances go last, each transferred in full from
                                    // the loan's product chart account to the main account.
                                    foreach (var customerAccountCandidateDTO in customerAccountsInvoiceTerminationCandidateDTOs)
                                    {
                                        //transfer the principal balance
                                        var amount = ((customerAccountCandidateDTO.PrincipalBalance * -1) > 0) ? (customerAccountCandidateDTO.PrincipalBalance * -1) : decimal.Zero;
                                        var principalJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, withdrawalSettlementBatchEntryDTO.WithdrawalNotificationBranchId, null, amount,
                                            $"Principal Balance Transfer - {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription}", $"Principal Balance Transfer - {secondaryDescription}", 
                                            reference, moduleNavigationItemCode, (byte)DocumentType.Journal, null, serviceHeader);

                                        _journalEntryPostingService.PerformDoubleEntry(principalJournal, customerAccountCandidateDTO.CustomerAccountTypeTargetProductChartOfAccountId, 
                                            mainCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountCandidateDTO, mainCustomerAccountDTO,
                                            null, null, $"{remarks} - Principal Balance Transfer From {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription} To {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}");
                                        journals.Add(principalJournal);

                                        withdrawalSettlementDTOs.Add(new DTO.RegistryModule.WithdrawalSettlementDTO()
                                        {
                                            WithdrawalNotificationId = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId,
                                            CustomerAccountId = customerAccountCandidateDTO.Id,
                                            Principal = amount,
                                            CarryForwards = customerAccountCandidateDTO.CarryForwardsBalance,
                                            Reference = $"{reference} - {remarks} - Principal Balance Transfer From {customerAccountCandidateDTO.CustomerAccountTypeTargetProductDescription} To {mainCustomerAccountDTO.CustomerAccountTypeTargetProductDescription}"
                                        });
                                    }

                                    // Termination journals are saved as their own group, after the
                                    // netting and transfer groups.
                                    _journalEntryPostingService.BulkSave(serviceHeader, cb => { }, journals);
                                }//End Nett Off Customer Accounts
                            }
                            #endregion
                        }

                        #endregion
                        // Reached only when no phase threw, including when the customer had no
                        // savings or investment accounts and nothing was posted.
                        settlementCompleted = true;
                    }
                    finally
                    {
                        //save the new settlement details
                        success = _withdrawalNotificationAppService.UpdateWithdrawalSettlements(withdrawalSettlementBatchEntryDTO.WithdrawalNotificationId, withdrawalSettlementDTOs, serviceHeader);

                        // The finally block runs even when a phase throws. The settlement records
                        // gathered so far are always saved first, and that result becomes success;
                        // membership is Withdrawn by default and Terminated for invoice
                        // terminations.
                        var customerData = new DTO.RegistryModule.CustomerDTO()
                        {
                            Id = withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCustomerId,
                            MembershipStatus = (byte)MembershipStatus.Withdrawn
                        };

                        // Invoice termination is the only category that sets Terminated.
                        if (withdrawalSettlementBatchEntryDTO.WithdrawalNotificationCategory.In(new int[] { (int)WithdrawalNotificationCategory.InvoiceTermination }))
                        {
                            customerData.MembershipStatus = (byte)MembershipStatus.Terminated;
                        }
                        //update membership status
                        if (success && settlementCompleted)
                            success = _customerAppService.UpdateMembeshipStatus(customerData, serviceHeader);
                    }
                }//End Mark Notification As Settled
            }//End Process

            // When a phase throws, this line is not reached and the exception propagates. The
            // caller's success stays false, and the caller marks the entry with the exception's
            // message even though some journal groups may already have been saved.
            return success;
        }//PerformInternalSettlement
        #endregion
    }//End Of Class
}//End of Namespace
