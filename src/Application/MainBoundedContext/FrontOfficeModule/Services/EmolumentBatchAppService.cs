/*
 * Manages emolument batches and their entries through a status workflow, and turns each entry into
 * general-ledger journals. A batch is created Pending, audited from Pending or Deferred, then
 * authorized from Audited or Deferred. Approval at authorization hands the batch's entry ids to
 * the broker for processing. Posting an entry first claims it by moving it from Pending to Posted,
 * then builds an emolument journal, tariff journals and an optional autowire journal and
 * bulk-saves them. Reversal needs a Posted entry that has been third-party notified. Every method
 * opens its own database scope, and batch lookups during posting go through an application cache.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentBatchEntryAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Extensions;
using Valrezo.EntityFramework.Interfaces;
using LazyCache;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    public class EmolumentBatchAppService : IEmolumentBatchAppService
    {
        #region Fields

        /// <summary>
        /// Each operation creates a fresh scope from this factory: writes use Create and commit
        /// with SaveChanges, finders use CreateReadOnly. No unit of work spans two calls, so even
        /// inside PostEmolumentBatchEntry each helper commits on its own.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<EmolumentBatch> _emolumentBatchRepository;
        private readonly IRepository<EmolumentBatchEntry> _emolumentBatchEntryRepository;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        private readonly IEmolumentTypeAppService _emolumentTypeAppService;
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly ICommissionAppService _commissionAppService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly IChartOfAccountAppService _chartOfAccountAppService;
        private readonly IJournalAppService _journalAppService;
        /// <summary>
        /// Receives entry ids with DMLCommand.Dequeue in three cases: after an authorization
        /// approval, after an entry is reset from ExceptionRaised, and after autowire details are
        /// saved.
        /// </summary>
        private readonly IBrokerService _brokerService;
        /// <summary>
        /// Used only by FindCachedEmolumentBatch, whose keys combine the application domain name
        /// with the batch id.
        /// </summary>
        private readonly IAppCache _appCache;

        #endregion

        #region	Constructors

        public EmolumentBatchAppService(IDbContextScopeFactory dbContextScopeFactory,
                                          IRepository<EmolumentBatch> emolumentBatchRepository,
                                          IRepository<EmolumentBatchEntry> emolumentBatchEntryRepository,
                                          IPostingPeriodAppService postingPeriodAppService,
                                          IEmolumentTypeAppService emolumentTypeAppService,
                                          IJournalEntryPostingService journalEntryPostingService,
                                          ICommissionAppService commissionAppService,
                                          ICustomerAccountAppService customerAccountAppService,
                                          IChartOfAccountAppService chartOfAccountAppService,
                                          IJournalAppService journalAppService,
                                          IBrokerService brokerService,
                                          IAppCache appCache)
        {
            // Each dependency is checked up front, so a missing registration fails at construction
            // rather than on first use inside a method.
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (emolumentBatchRepository == null) throw new ArgumentNullException("emolumentBatchRepository");
            if (emolumentBatchEntryRepository == null) throw new ArgumentNullException("emolumentBatchEntryRepository");
            if (postingPeriodAppService == null) throw new ArgumentNullException("postingPeriodAppService");
            if (emolumentTypeAppService == null) throw new ArgumentNullException("emolumentTypeAppService");
            if (journalEntryPostingService == null) throw new ArgumentNullException("journalEntryPostingService");
            if (commissionAppService == null) throw new ArgumentNullException("commissionAppService");
            if (customerAccountAppService == null) throw new ArgumentNullException("customerAccountAppService");
            if (chartOfAccountAppService == null) throw new ArgumentNullException("chartOfAccountAppService");
            if (journalAppService == null) throw new ArgumentNullException("journalAppService");
            if (brokerService == null) throw new ArgumentNullException("brokerService");
            if (appCache == null) throw new ArgumentNullException("appCache");

            _dbContextScopeFactory = dbContextScopeFactory;
            _emolumentBatchRepository = emolumentBatchRepository;
            _emolumentBatchEntryRepository = emolumentBatchEntryRepository;
            _postingPeriodAppService = postingPeriodAppService;
            _emolumentTypeAppService = emolumentTypeAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _commissionAppService = commissionAppService;
            _customerAccountAppService = customerAccountAppService;
            _chartOfAccountAppService = chartOfAccountAppService;
            _journalAppService = journalAppService;
            _brokerService = brokerService;
            _appCache = appCache;
        }

        #endregion

        #region IEmolumentBatchAppService Members

        /// <summary>
        /// Returns null for a null DTO. Otherwise the new batch is saved in one scope and projected
        /// back after the save, so the returned DTO reflects the stored entity.
        /// </summary>
        public EmolumentBatchDTO AddNewEmolumentBatch(EmolumentBatchDTO emolumentBatchDTO, ServiceHeader serviceHeader)
        {
            EmolumentBatchDTO resultEmolumentBatchDTO;

            if (emolumentBatchDTO == null) return null;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatch = EmolumentBatchFactory.CreateEmolumentBatch(emolumentBatchDTO.EmolumentTypeId,
                                                                                emolumentBatchDTO.BranchId,
                                                                                emolumentBatchDTO.PostingPeriodId,
                                                                                emolumentBatchDTO.ChartOfAccountId,
                                                                                emolumentBatchDTO.Reference,
                                                                                emolumentBatchDTO.Priority);
                // New batches always start Pending, whatever status the DTO carries, which puts
                // them in a state AuditEmolumentBatch will act on.
                emolumentBatch.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchStatus.Pending;

                _emolumentBatchRepository.Add(emolumentBatch, serviceHeader);
                scope.SaveChanges(serviceHeader);

                resultEmolumentBatchDTO = emolumentBatch.ProjectedAs<EmolumentBatchDTO>();
            }

            return resultEmolumentBatchDTO;
        }

        /// <summary>
        /// Returns false for a null DTO, an empty Id or a batch that is not found. Only Reference
        /// and Priority are copied from the DTO.
        /// </summary>
        public bool UpdateEmolumentBatch(EmolumentBatchDTO emolumentBatchDTO, ServiceHeader serviceHeader)
        {
            var result = false;

            if (emolumentBatchDTO == null || emolumentBatchDTO.Id == Guid.Empty) return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatch = _emolumentBatchRepository.Get(emolumentBatchDTO.Id, serviceHeader);
                if (emolumentBatch != null)
                {
                    // Editing drops the batch back to Pending from any status. An audited or
                    // authorized batch must therefore pass audit again before
                    // AuthorizeEmolumentBatch, which accepts only Audited or Deferred, will act on
                    // it.
                    emolumentBatch.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchStatus.Pending;
                    emolumentBatch.Reference = emolumentBatchDTO.Reference;
                    emolumentBatch.Priority = (byte)emolumentBatchDTO.Priority;

                    // The >= 0 comparison counts a save that writes no rows as success, so an edit
                    // that changes nothing still returns true.
                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves a Pending or Deferred batch to Audited, Deferred or Declined according to the
        /// option. It records the remarks, the acting user from the header and the local time. An
        /// undefined option, a missing batch or any other status returns false without saving.
        /// </summary>
        public bool AuditEmolumentBatch(EmolumentBatchDTO emolumentBatchDTO, int batchAuthOption, ServiceHeader serviceHeader)
        {
            // The option is validated before the batch is loaded, so a bad value never opens a
            // scope.
            if (emolumentBatchDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption)) return false;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatch = _emolumentBatchRepository.Get(emolumentBatchDTO.Id, serviceHeader);
                if (emolumentBatch == null || !emolumentBatch.Status.In(new[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred })) return false;

                switch ((Infrastructure.Crosscutting.Framework.Utils.BatchAuthOption)batchAuthOption)
                {
                    case Infrastructure.Crosscutting.Framework.Utils.BatchAuthOption.Approved:
                        {
                            emolumentBatch.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchStatus.Audited;
                            emolumentBatch.AuditRemarks = emolumentBatchDTO.AuditRemarks;
                            emolumentBatch.AuditedBy = serviceHeader.ApplicationUserName;
                            emolumentBatch.AuditedDate = DateTime.Now;
                        }
                        break;
                    // Deferring keeps the batch eligible for both audit and authorization, since
                    // both status checks accept Deferred.
                    case Infrastructure.Crosscutting.Framework.Utils.BatchAuthOption.Deferred:
                        {
                            emolumentBatch.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchStatus.Deferred;
                            emolumentBatch.AuditRemarks = emolumentBatchDTO.AuditRemarks;
                            emolumentBatch.AuditedBy = serviceHeader.ApplicationUserName;
                            emolumentBatch.AuditedDate = DateTime.Now;
                        }
                        break;
                    case Infrastructure.Crosscutting.Framework.Utils.BatchAuthOption.Declined:
                        {
                            emolumentBatch.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchStatus.Declined;
                            emolumentBatch.AuditRemarks = emolumentBatchDTO.AuditRemarks;
                            emolumentBatch.AuditedBy = serviceHeader.ApplicationUserName;
                            emolumentBatch.AuditedDate = DateTime.Now;
                        }
                        break;
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Follows the same decision shape as auditing, but starts from Audited or Deferred and
        /// writes the authorization fields. Only an approval whose save succeeded goes on to
        /// dispatch the batch's entries.
        /// </summary>
        public bool AuthorizeEmolumentBatch(EmolumentBatchDTO emolumentBatchDTO, int batchAuthOption, ServiceHeader serviceHeader)
        {
            var result = false;

            if (emolumentBatchDTO == null || !Enum.IsDefined(typeof(BatchAuthOption), batchAuthOption)) return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatch = _emolumentBatchRepository.Get(emolumentBatchDTO.Id, serviceHeader);
                if (emolumentBatch == null || !emolumentBatch.Status.In(new[] { (byte)BatchStatus.Audited, (byte)BatchStatus.Deferred })) return result;

                switch ((Infrastructure.Crosscutting.Framework.Utils.BatchAuthOption)batchAuthOption)
                {
                    case Infrastructure.Crosscutting.Framework.Utils.BatchAuthOption.Approved:
                        {
                            emolumentBatch.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchStatus.Authorized;
                            emolumentBatch.AuthorizationRemarks = emolumentBatchDTO.AuthorizationRemarks;
                            emolumentBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                            emolumentBatch.AuthorizedDate = DateTime.Now;
                        }
                        break;
                    case Infrastructure.Crosscutting.Framework.Utils.BatchAuthOption.Deferred:
                        {
                            emolumentBatch.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchStatus.Deferred;
                            emolumentBatch.AuthorizationRemarks = emolumentBatchDTO.AuthorizationRemarks;
                            emolumentBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                            emolumentBatch.AuthorizedDate = DateTime.Now;
                        }
                        break;
                    case Infrastructure.Crosscutting.Framework.Utils.BatchAuthOption.Declined:
                        {
                            emolumentBatch.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchStatus.Declined;
                            emolumentBatch.AuthorizationRemarks = emolumentBatchDTO.AuthorizationRemarks;
                            emolumentBatch.AuthorizedBy = serviceHeader.ApplicationUserName;
                            emolumentBatch.AuthorizedDate = DateTime.Now;
                        }
                        break;
                }

                result = scope.SaveChanges(serviceHeader) >= 0;

                // The entry ids are sent only after the Authorized status has been saved in this
                // scope.
                if (result && batchAuthOption == (int)BatchAuthOption.Approved)
                {
                    // Raw SQL fetches ids only, capped with TOP at the last configured page size.
                    // The table name is built from the table prefix and the pluralized entity
                    // name, while the batch id travels as a SqlParameter. With a last page size
                    // of, say, 500, a batch of 800 entries dispatches only 500 of its ids here.
                    var emolumentBatchEntryIds = _emolumentBatchEntryRepository.DatabaseSqlQuery<Guid>(string.Format(@"SELECT TOP {0} Id
                            FROM {1}{2}
                            WHERE(EmolumentBatchId = @EmolumentBatchId)",
                            DefaultSettings.Instance.PageSizes[DefaultSettings.Instance.PageSizes.Count - 1],
                            DefaultSettings.Instance.TablePrefix,
                            _emolumentBatchEntryRepository.Pluralize()),
                            serviceHeader,
                            new SqlParameter("EmolumentBatchId", emolumentBatchDTO.Id));

                    // A null result skips dispatch, but result stays true because the status
                    // change is already saved.
                    if (emolumentBatchEntryIds != null)
                    {
                        // Each dispatched DTO carries only the entry Id and the batch priority,
                        // and the priority comes from the caller's DTO rather than the stored
                        // batch.
                        var emolumentBatchEntriesDTO = emolumentBatchEntryIds.Select(k => new EmolumentBatchEntryDTO { Id = k, EmolumentBatchPriority = emolumentBatchDTO.Priority });

                        // All ids go to the broker in one call with DMLCommand.Dequeue.
                        _brokerService.ProcessEmolumentBatchEntries(DMLCommand.Dequeue, serviceHeader, emolumentBatchEntriesDTO.ToArray());
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Returns null for a null DTO or an unknown batch. Entries may be added while the batch is
        /// Pending, Deferred or Authorized; any other status throws InvalidOperationException
        /// naming the current status. New entries always start Pending, the status
        /// MarkEmolumentBatchEntryPosted requires.
        /// </summary>
        public EmolumentBatchEntryDTO AddNewEmolumentBatchEntry(EmolumentBatchEntryDTO emolumentBatchEntryDTO, ServiceHeader serviceHeader)
        {
            if (emolumentBatchEntryDTO == null) return null;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatch = _emolumentBatchRepository.Get(emolumentBatchEntryDTO.EmolumentBatchId, serviceHeader);
                if (emolumentBatch != null)
                {
                    if (!emolumentBatch.Status.In(new[] { (byte)BatchStatus.Pending, (byte)BatchStatus.Deferred, (byte)BatchStatus.Authorized }))
                        throw new InvalidOperationException(string.Format("Sorry, but the status of the target batch must be 'Pending/Deferred/Posted' - the current status is '{0}'.", ((BatchStatus)(emolumentBatch.Status)).GetDescription()));

                    var emolumentBatchEntry = EmolumentBatchEntryFactory.CreateEmolumentBatchEntry(emolumentBatchEntryDTO.EmolumentBatchId,
                                                                                                    emolumentBatchEntryDTO.CustomerAccountId,
                                                                                                    emolumentBatchEntryDTO.Beneficiary,
                                                                                                    emolumentBatchEntryDTO.Reference);
                    emolumentBatchEntry.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchEntryStatus.Pending;

                    _emolumentBatchEntryRepository.Add(emolumentBatchEntry, serviceHeader);
                    scope.SaveChanges(serviceHeader);

                    return emolumentBatchEntry.ProjectedAs<EmolumentBatchEntryDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Deletes every listed entry that has a non-empty Id and exists, and silently skips the
        /// rest. All deletions commit together in one save, and no batch or entry status is
        /// checked. A null list returns false; an empty list still saves and returns true.
        /// </summary>
        public bool RemoveEmolumentBatchEntries(List<EmolumentBatchEntryDTO> emolumentBatchEntryDTOs, ServiceHeader serviceHeader)
        {
            if (emolumentBatchEntryDTOs == null) return false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                foreach (var emolumentBatchEntryDTO in emolumentBatchEntryDTOs)
                {
                    if (emolumentBatchEntryDTO.Id != Guid.Empty)
                    {
                        var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryDTO.Id, serviceHeader);
                        if (emolumentBatchEntry != null)
                        {
                            _emolumentBatchEntryRepository.Remove(emolumentBatchEntry, serviceHeader);
                        }
                    }
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Status only moves forward: the DTO's status is applied only when it is numerically
        /// greater than the stored one. An equal or lower value, an unknown entry, a null DTO or an
        /// empty Id returns false without saving.
        /// </summary>
        public bool UpdateEmolumentBatchEntry(EmolumentBatchEntryDTO emolumentBatchEntryDTO, ServiceHeader serviceHeader)
        {
            if (emolumentBatchEntryDTO == null || emolumentBatchEntryDTO.Id == Guid.Empty) return false;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryDTO.Id, serviceHeader);
                if (emolumentBatchEntry != null && emolumentBatchEntry.Status < emolumentBatchEntryDTO.Status)
                {
                    emolumentBatchEntry.Status = (byte)emolumentBatchEntryDTO.Status;
                    return scope.SaveChanges(serviceHeader) >= 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Posts one entry. The entry is first claimed by switching it from Pending to Posted in
        /// its own committed scope, so a repeat call for the same entry finds it no longer Pending
        /// and returns false. Each later lookup failure marks the entry ExceptionRaised with a
        /// message and returns false; UnPostEmolumentBatchEntry can then put it back to Pending.
        /// </summary>
        public bool PostEmolumentBatchEntry(Guid emolumentBatchEntryId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            if (MarkEmolumentBatchEntryPosted(emolumentBatchEntryId, serviceHeader))
            {
                // The entry is re-read after the claim and must show Posted. Its DTO also supplies
                // the batch id, posting period, customer account and mobile line used below.
                var emolumentBatchEntryDTO = FindEmolumentBatchEntry(emolumentBatchEntryId, serviceHeader);
                if (emolumentBatchEntryDTO == null || emolumentBatchEntryDTO.Status != (byte)BatchEntryStatus.Posted) return result;

                // The batch comes from the cache, so its fields, including AuthorizedBy, may be
                // older than the stored row.
                var emolumentBatchDTO = FindCachedEmolumentBatch(emolumentBatchEntryDTO.EmolumentBatchId, serviceHeader);
                if (emolumentBatchDTO == null) { MarkEmolumentBatchEntryExceptionRaised(emolumentBatchEntryId, "Emolument batch not found.", serviceHeader); return result; }

                // The batch's own posting period is preferred; when it cannot be found, the cached
                // current period is used instead.
                var postingPeriodDTO = _postingPeriodAppService.FindPostingPeriod(emolumentBatchEntryDTO.EmolumentBatchPostingPeriodId, serviceHeader) ?? _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                if (postingPeriodDTO == null) { MarkEmolumentBatchEntryExceptionRaised(emolumentBatchEntryId, "Posting period not found.", serviceHeader); return result; }

                // The ELC system mapping is required only when the emolument type autowires, since
                // only the autowire journal uses its ChartOfAccountId.
                var systemGeneralLedgerAccountMappingSummaryDTO = _chartOfAccountAppService.GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode((int)GeneralLedgerSystemAccountCode.ELC, serviceHeader);
                if (systemGeneralLedgerAccountMappingSummaryDTO == null && emolumentBatchDTO.EmolumentTypeAutowire) { MarkEmolumentBatchEntryExceptionRaised(emolumentBatchEntryId, "System general ledger account mapping not found.", serviceHeader); return result; }

                // Journals created below take this header, so they are attributed to the batch's
                // authorizer when one is recorded, and to the caller otherwise.
                serviceHeader.ApplicationUserName = emolumentBatchDTO.AuthorizedBy ?? serviceHeader.ApplicationUserName;

                var primaryDescription = emolumentBatchDTO.Reference;
                var secondaryDescription = string.Format("{0} - {1}", emolumentBatchDTO.EmolumentTypeDescription, postingPeriodDTO.Description);
                var reference = string.Format("{0} - {1}", emolumentBatchDTO.PaddedBatchNumber, emolumentBatchEntryDTO.Reference);

                var journals = new List<Journal>();
                var transactionOwnershipBranchId = emolumentBatchDTO.BranchId;

                // Ownership decides which branch the journals belong to. Customer uses the
                // account's branch; Institution and any other value keep the batch branch set just
                // above.
                var emolumentCustomerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(emolumentBatchEntryDTO.CustomerAccountId, serviceHeader);
                switch ((TransactionOwnership)emolumentBatchDTO.EmolumentTypeTransactionOwnership)
                {
                    case TransactionOwnership.Customer: transactionOwnershipBranchId = emolumentCustomerAccountDTO.BranchId; break;
                    case TransactionOwnership.Institution: transactionOwnershipBranchId = emolumentBatchDTO.BranchId; break;
                }

                // Both calls fill in the same account DTO before it is used. The balance fetch
                // must come before the available balance calculation further down, which reads
                // AvailableBalance.
                _customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { emolumentCustomerAccountDTO }, serviceHeader, true);
                _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { emolumentCustomerAccountDTO }, serviceHeader);

                // The main journal has no parent and is linked to the entry id. Its amount comes
                // from the emolument type, not from the entry, so every entry in a batch posts the
                // same amount.
                var emolumentJournal = JournalFactory.CreateJournal(null,
                    postingPeriodDTO.Id,
                    transactionOwnershipBranchId,
                    emolumentBatchEntryDTO.Id,
                    emolumentBatchDTO.EmolumentTypeAmount,
                    primaryDescription,
                    secondaryDescription,
                    reference,
                    moduleNavigationItemCode,
                    (int)SystemTransactionCode.EmolumentBatch,
                    null,
                    serviceHeader,
                    (byte)CommissionTypes.Undefined);

                // Argument order matches the tariff calls below, which pass CreditGLAccountId
                // before DebitGLAccountId. Here the customer's product ledger account comes first
                // and the batch's chart of account second.
                _journalEntryPostingService.PerformDoubleEntry(emolumentJournal,
                                                                emolumentCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                                                emolumentBatchDTO.ChartOfAccountId,
                                                                emolumentCustomerAccountDTO,
                                                                emolumentCustomerAccountDTO);
                // The main journal is added first, ahead of its child journals.
                journals.Add(emolumentJournal);

                // Tariffs are priced on the emolument amount for this customer account. Each one
                // becomes a child journal of the main journal, using the tariff's own amount, type
                // and ledger accounts, with its description prefixed to the batch reference.
                var tariffWrappers = _commissionAppService.ComputeTariffsByEmolumentType(emolumentBatchDTO.EmolumentTypeId, emolumentBatchDTO.EmolumentTypeAmount, emolumentCustomerAccountDTO, serviceHeader, true);
                if (tariffWrappers.Any())
                {
                    tariffWrappers.ForEach(tariff =>
                    {
                        var journal = JournalFactory.CreateJournal(emolumentJournal.Id,
                            postingPeriodDTO.Id,
                            transactionOwnershipBranchId,
                            emolumentBatchEntryDTO.Id,
                            tariff.Amount,
                            tariff.Description + " - " + primaryDescription,
                            secondaryDescription,
                            reference,
                            moduleNavigationItemCode,
                            (int)SystemTransactionCode.EmolumentBatch,
                            null,
                            serviceHeader,
                            tariff.Type);

                        _journalEntryPostingService.PerformDoubleEntry(journal,
                                                                        tariff.CreditGLAccountId,
                                                                        tariff.DebitGLAccountId,
                                                                        emolumentCustomerAccountDTO,
                                                                        emolumentCustomerAccountDTO);

                        journals.Add(journal);
                    });
                }

                // Works out how much can be autowired, capped at the emolument amount.
                // AvailableBalance was fetched before this entry's journals are saved, and the net
                // emolument is added to it in the below-minimum case. Example with amount 10000
                // and tariffs of 200: a balance of 5000 above a minimum of 1000 gives 9800; a
                // balance of 500 gives 500 + 9800 = 10300; a balance of -2000 gives 7800.
                var availableBalance = default(Decimal);
                // This is zero when the balance is strictly above the product minimum, and the
                // minimum itself otherwise. With a minimum of 0, both branches below see zero and
                // the first one applies, so a non-positive balance is not added.
                var minimumOperativeBalance = emolumentCustomerAccountDTO.AvailableBalance > emolumentCustomerAccountDTO.CustomerAccountTypeTargetProductMinimumBalance ? 0 : emolumentCustomerAccountDTO.CustomerAccountTypeTargetProductMinimumBalance;
                if (minimumOperativeBalance == decimal.Zero)
                {
                    availableBalance = emolumentBatchDTO.EmolumentTypeAmount - tariffWrappers.Sum(x => x.Amount);
                }
                else if (minimumOperativeBalance == emolumentCustomerAccountDTO.CustomerAccountTypeTargetProductMinimumBalance)
                {
                    availableBalance = emolumentCustomerAccountDTO.AvailableBalance + (emolumentBatchDTO.EmolumentTypeAmount - tariffWrappers.Sum(x => x.Amount));
                }

                // Negative results become zero, because multiplying by -1 yields a positive number
                // only for a negative value. For example, a balance of -12000 gives -12000 + 9800
                // = -2200, which becomes 0.
                availableBalance = (availableBalance * decimal.MinusOne > decimal.Zero) ? decimal.Zero : availableBalance;
                // The result never exceeds the emolument amount; for example, 10300 becomes 10000.
                availableBalance = Math.Min(availableBalance, emolumentBatchDTO.EmolumentTypeAmount);

                // The autowire journal is built only for autowiring types on an Active account. It
                // is a child of the main journal, passes null where the others pass the entry id,
                // and swaps positions: the ELC mapping account is the first account argument and
                // the customer's product ledger account the second.
                if (emolumentBatchDTO.EmolumentTypeAutowire && emolumentCustomerAccountDTO.Status == (byte)AccountStatus.Active)
                {
                    var autowireJournal = JournalFactory.CreateJournal(emolumentJournal.Id,
                        postingPeriodDTO.Id,
                        transactionOwnershipBranchId,
                        null,
                        availableBalance,
                        primaryDescription,
                        secondaryDescription,
                        reference,
                        moduleNavigationItemCode,
                        (int)SystemTransactionCode.EmolumentBatch,
                        null,
                        serviceHeader,
                        (byte)CommissionTypes.Undefined);

                    _journalEntryPostingService.PerformDoubleEntry(autowireJournal,
                                                                    systemGeneralLedgerAccountMappingSummaryDTO.ChartOfAccountId,
                                                                    emolumentCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                                                    emolumentCustomerAccountDTO,
                                                                    emolumentCustomerAccountDTO);

                    journals.Add(autowireJournal);
                }

                // All journals of this entry go through one bulk save. If rows are written,
                // AutowireEmolumentBatchEntry stores the amount, the mobile line and the autowire
                // flag, then re-dispatches the entry. A raised exception marks the entry
                // ExceptionRaised. With no rows and no exception the entry stays Posted. result is
                // assigned only inside this callback.
                _journalEntryPostingService.BulkSave(serviceHeader, cb =>
                {
                    if (cb.RowCount > 0)
                    {
                        AutowireEmolumentBatchEntry(emolumentBatchEntryDTO.Id, availableBalance, emolumentBatchEntryDTO.CustomerAccountCustomerAddressMobileLine, (emolumentBatchDTO.EmolumentTypeAutowire && (emolumentCustomerAccountDTO.Status == (byte)AccountStatus.Active)), serviceHeader);
                    }
                    else if (cb.ExceptionRaised)
                    {
                        MarkEmolumentBatchEntryExceptionRaised(emolumentBatchEntryId, cb.ExceptionMessage, serviceHeader);
                    }
                    result = cb.RowCount > 0;
                }, journals);
            }

            return result;
        }

        /// <summary>
        /// Reverses a posted entry's journals. MarkEmolumentBatchEntryReversed commits the Reversed
        /// status first, and only for a Posted entry that has been third-party notified; the
        /// journals are looked up afterwards. When no journals turn up within daysCap, the method
        /// returns false and the entry stays Reversed.
        /// </summary>
        public bool ReverseEmolumentBatchEntry(Guid emolumentBatchEntryId, int daysCap, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            if (MarkEmolumentBatchEntryReversed(emolumentBatchEntryId, serviceHeader))
            {
                var journalSummaryDTOs = _journalAppService.FindJournalSummaryDTOs(daysCap, new[] { emolumentBatchEntryId }, serviceHeader);

                if (journalSummaryDTOs != null && journalSummaryDTOs.Any())
                {
                    var journals = new List<JournalDTO>();

                    foreach (var jsDTO in journalSummaryDTOs)
                    {
                        // Locked journals are skipped, so only unlocked ones are loaded and passed
                        // to the reversal.
                        if (!jsDTO.IsLocked)
                        {
                            var journalDTO = _journalAppService.FindJournal(jsDTO.Id, serviceHeader);
                            if (journalDTO != null) journals.Add(journalDTO);
                        }
                    }


                    // On failure the entry is marked ExceptionRaised with the reversal's message.
                    // The method then returns whether that mark was saved, not the reversal
                    // outcome.
                    var journalReversalOutcome = _journalAppService.ReverseJournals(null, null, moduleNavigationItemCode, serviceHeader, journals.ToArray());
                    if (journalReversalOutcome.Item1)
                    {
                        result = journalReversalOutcome.Item1;
                    }
                    else
                    {
                        result = MarkEmolumentBatchEntryExceptionRaised(emolumentBatchEntryId, journalReversalOutcome.Item2, serviceHeader);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Retry path: only an entry in ExceptionRaised is returned to Pending with its message
        /// cleared, which makes it claimable again by MarkEmolumentBatchEntryPosted. After a save
        /// that wrote rows, the entry id alone is re-sent to the broker, outside the scope.
        /// </summary>
        public bool UnPostEmolumentBatchEntry(Guid emolumentBatchEntryId, ServiceHeader serviceHeader)
        {
            var result = false;

            if (emolumentBatchEntryId == Guid.Empty) return result;
            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryId, serviceHeader);
                if (emolumentBatchEntry != null && emolumentBatchEntry.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.BatchEntryStatus.ExceptionRaised)
                {
                    emolumentBatchEntry.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchEntryStatus.Pending;
                    emolumentBatchEntry.ExceptionMessage = null;

                    result = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            if (result)
            {
                var emolumentBatchEntriesDTO = new EmolumentBatchEntryDTO() { Id = emolumentBatchEntryId };
                _brokerService.ProcessEmolumentBatchEntries(DMLCommand.Dequeue, serviceHeader, new[] { emolumentBatchEntriesDTO });
            }

            return result;
        }

        /// <summary>
        /// Records the outgoing notification and sets IsThirdPartyNotified, which
        /// MarkEmolumentBatchEntryReversed requires before a reversal. An unknown id leaves
        /// everything untouched but still calls SaveChanges. The result is true only when the save
        /// reports rows written.
        /// </summary>
        public bool UpdateEmolumentBatchEntryThirdPartyNotification(Guid emolumentBatchEntryId, string thirdPartyResponse, string outgoingPlainTextPayload, string outgoingCipherTextPayload, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryId, serviceHeader);
                if (emolumentBatchEntry != null)
                {
                    emolumentBatchEntry.IsThirdPartyNotified = true;
                    emolumentBatchEntry.ThirdPartyResponse = thirdPartyResponse;
                    emolumentBatchEntry.OutgoingPlainTextPayload = outgoingPlainTextPayload;
                    emolumentBatchEntry.OutgoingCipherTextPayload = outgoingCipherTextPayload;
                }

                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Follows the same pattern for the incoming callback: the payload fields are stored,
        /// nothing else changes, and the result is true only when the save reports rows written.
        /// </summary>
        public bool UpdateEmolumentBatchEntryCallbackPayload(Guid emolumentBatchEntryId, string callbackPayload, string incomingPlainTextPayload, string incomingCipherTextPayload, Infrastructure.Crosscutting.Framework.Utils.ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryId, serviceHeader);
                if (emolumentBatchEntry != null)
                {
                    emolumentBatchEntry.CallbackPayload = callbackPayload;
                    emolumentBatchEntry.IncomingPlainTextPayload = incomingPlainTextPayload;
                    emolumentBatchEntry.IncomingCipherTextPayload = incomingCipherTextPayload;
                }

                return scope.SaveChanges(serviceHeader) > 0;
            }
        }

        /// <summary>
        /// Loads every batch. An empty set returns null rather than an empty list, so callers must
        /// check for null.
        /// </summary>
        public List<EmolumentBatchDTO> FindEmolumentBatches(ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var emolumentBatches = _emolumentBatchRepository.GetAll(serviceHeader);
                if (emolumentBatches != null && emolumentBatches.Any())
                {
                    return emolumentBatches.ProjectedAsCollection<EmolumentBatchDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Runs a paged search by date range, status and text, passing an empty branch id array to
        /// the specification. Pages are sorted by SequentialId.
        /// </summary>
        public PageCollectionInfo<EmolumentBatchDTO> FindEmolumentBatches(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<EmolumentBatch> criteria = EmolumentBatchSpecifications.EmolumentBatchesWithDateRangeAndStatus(startDate, endDate, status, text, new Guid[] { });
                var sortOrder = new List<string> { "SequentialId" };

                var emolumentBatchPagedCollection = _emolumentBatchRepository.AllMatchingPaged(criteria, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (emolumentBatchPagedCollection != null)
                {
                    var batchResults = emolumentBatchPagedCollection.PageCollection.ProjectedAsCollection<EmolumentBatchDTO>();
                    var totalBatches = emolumentBatchPagedCollection.ItemsCount;

                    return new PageCollectionInfo<EmolumentBatchDTO> { PageCollection = batchResults, ItemsCount = totalBatches };
                }

                return null;
            }
        }

        /// <summary>
        /// Runs the same search limited to the given branches. A null or empty branch list returns
        /// null without querying.
        /// </summary>
        public PageCollectionInfo<EmolumentBatchDTO> FindEmolumentBatches(List<Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (branchIds != null && branchIds.Any())
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    ISpecification<EmolumentBatch> criteria = EmolumentBatchSpecifications.EmolumentBatchesWithDateRangeAndStatus(startDate, endDate, status, text, branchIds.ExtendedToArray());
                    var sortOrder = new List<string> { "SequentialId" };

                    var emolumentBatchPagedCollection = _emolumentBatchRepository.AllMatchingPaged(criteria, pageIndex, pageSize, sortOrder, true, serviceHeader);
                    if (emolumentBatchPagedCollection != null)
                    {
                        var batchResults = emolumentBatchPagedCollection.PageCollection.ProjectedAsCollection<EmolumentBatchDTO>();
                        var totalBatches = emolumentBatchPagedCollection.ItemsCount;

                        return new PageCollectionInfo<EmolumentBatchDTO> { PageCollection = batchResults, ItemsCount = totalBatches };
                    }

                    return null;
                }
            }
            return null;
        }

        /// <summary>
        /// An empty id and an unknown id both return null.
        /// </summary>
        public EmolumentBatchDTO FindEmolumentBatch(Guid emolumentBatchId, ServiceHeader serviceHeader)
        {
            if (emolumentBatchId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var emolumentBatch = _emolumentBatchRepository.Get(emolumentBatchId, serviceHeader);
                    if (emolumentBatch != null) return emolumentBatch.ProjectedAs<EmolumentBatchDTO>();

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// An empty id and an unknown id both return null; the DTO is projected inside the
        /// read-only scope.
        /// </summary>
        public EmolumentBatchEntryDTO FindEmolumentBatchEntry(Guid emolumentBatchEntryId, ServiceHeader serviceHeader)
        {
            if (emolumentBatchEntryId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryId, serviceHeader);
                    if (emolumentBatchEntry != null) return emolumentBatchEntry.ProjectedAs<EmolumentBatchEntryDTO>();

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts the entries that match both the batch id and the customer id, without loading
        /// them.
        /// </summary>
        public int CountEmolumentBatchEntries(Guid emolumentBatchId, Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<EmolumentBatchEntry> criteria = EmolumentBatchEntrySpecifications.EmolumentBatchEntryWithEmolumentBatchIdAndCustomerId(emolumentBatchId, customerId);
                var emolumentBatches = _emolumentBatchEntryRepository.AllMatchingCount(criteria, serviceHeader);

                return emolumentBatches;
            }
        }

        /// <summary>
        /// Caches the batch DTO under the application domain name plus the id in hyphenated "D"
        /// form, so different application domains do not share entries. The first call for a key
        /// runs FindEmolumentBatch.
        /// </summary>
        public EmolumentBatchDTO FindCachedEmolumentBatch(Guid emolumentBatchId, ServiceHeader serviceHeader)
        {
            return _appCache.GetOrAdd(string.Format("{0}_EmolumentBatch_{1}", serviceHeader.ApplicationDomainName, emolumentBatchId.ToString("D")), () => FindEmolumentBatch(emolumentBatchId, serviceHeader));
        }

        /// <summary>
        /// ItemsCount comes from the filtered page query, while TotalItems counts every entry in
        /// the batch regardless of status, text or customer filter. StatusEntries shows them as
        /// filtered/total; for example, 25 matching of 100 gives "25/100".
        /// </summary>
        public PageCollectionInfo<EmolumentBatchEntryDTO> FindEmolumentBatchEntriesByEmolumentBatchId(Guid emolumentBatchId, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<EmolumentBatchEntry> criteria = EmolumentBatchEntrySpecifications.EmolumentBatchEntryWithEmolumentBatchId(emolumentBatchId, status, text, customerFilter);
                var sortOrder = new List<string> { "SequentialId" };

                var emolumentBatchEntryPagedCollection = _emolumentBatchEntryRepository.AllMatchingPaged(criteria, pageIndex, pageSize, sortOrder, true, serviceHeader);
                if (emolumentBatchEntryPagedCollection != null)
                {
                    var emolumentBatchEntryResults = emolumentBatchEntryPagedCollection.PageCollection.ProjectedAsCollection<EmolumentBatchEntryDTO>();
                    var totalEmolumentBatchEntries = emolumentBatchEntryPagedCollection.ItemsCount;

                    var totalCounter = _emolumentBatchEntryRepository.AllMatchingCount(EmolumentBatchEntrySpecifications.EmolumentBatchEntryWithEmolumentBatchId(emolumentBatchId), serviceHeader);

                    return new PageCollectionInfo<EmolumentBatchEntryDTO>
                    {
                        PageCollection = emolumentBatchEntryResults,
                        ItemsCount = totalEmolumentBatchEntries,
                        TotalItems = totalCounter,
                        StatusEntries = string.Format("{0}/{1}", totalEmolumentBatchEntries, totalCounter)
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Returns entries matching the queueable specification for daysCap, using the repository's
        /// random selection up to pageSize instead of a page index. A null repository result
        /// returns null.
        /// </summary>
        public PageCollectionInfo<EmolumentBatchEntryDTO> FindQueableEmolumentBatchEntries(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<EmolumentBatchEntry> criteria = EmolumentBatchEntrySpecifications.QueableEmolumentBatchEntries(daysCap);
                var sortOrder = new List<string> { "SequentialId" };

                var emolumentBatchEntryPagedCollection = _emolumentBatchEntryRepository.AllMatchingRandom(criteria, pageSize, sortOrder, true, serviceHeader);
                if (emolumentBatchEntryPagedCollection != null)
                {
                    var emolumentBatchEntryResults = emolumentBatchEntryPagedCollection.PageCollection.ProjectedAsCollection<EmolumentBatchEntryDTO>();
                    var totalEmolumentBatchEntries = emolumentBatchEntryPagedCollection.ItemsCount;

                    return new PageCollectionInfo<EmolumentBatchEntryDTO>
                    {
                        PageCollection = emolumentBatchEntryResults,
                        ItemsCount = totalEmolumentBatchEntries,
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Works like FindQueableEmolumentBatchEntries, but uses the autowire queueable
        /// specification.
        /// </summary>
        public PageCollectionInfo<EmolumentBatchEntryDTO> FindAutowireQueableEmolumentBatchEntries(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                ISpecification<EmolumentBatchEntry> criteria = EmolumentBatchEntrySpecifications.AutowireQueableEmolumentBatchEntries(daysCap);
                var sortOrder = new List<string> { "SequentialId" };

                var emolumentBatchEntryPagedCollection = _emolumentBatchEntryRepository.AllMatchingRandom(criteria, pageSize, sortOrder, true, serviceHeader);
                if (emolumentBatchEntryPagedCollection != null)
                {
                    var emolumentBatchEntryResults = emolumentBatchEntryPagedCollection.PageCollection.ProjectedAsCollection<EmolumentBatchEntryDTO>();
                    var totalEmolumentBatchEntries = emolumentBatchEntryPagedCollection.ItemsCount;

                    return new PageCollectionInfo<EmolumentBatchEntryDTO>
                    {
                        PageCollection = emolumentBatchEntryResults,
                        ItemsCount = totalEmolumentBatchEntries,
                    };
                }

                return null;
            }
        }
        #endregion

        #region Seedwork

        /// <summary>
        /// Claim step for posting. It succeeds only when the entry exists, is Pending and the save
        /// reports rows written. Any other status, including Posted from an earlier call, returns
        /// false and posting stops.
        /// </summary>
        private bool MarkEmolumentBatchEntryPosted(Guid emolumentBatchEntryId, ServiceHeader serviceHeader)
        {
            var result = false;
            if (emolumentBatchEntryId == Guid.Empty) return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryId, serviceHeader);
                if (emolumentBatchEntry != null)
                {
                    if (emolumentBatchEntry.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.BatchEntryStatus.Pending)
                    {
                        emolumentBatchEntry.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchEntryStatus.Posted;
                        result = scope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Overwrites the status with ExceptionRaised, whatever it was, and stores the message. The
        /// result reports whether rows were written.
        /// </summary>
        private bool MarkEmolumentBatchEntryExceptionRaised(Guid emolumentBatchEntryId, string exceptionMessage, ServiceHeader serviceHeader)
        {
            var result = false;
            if (emolumentBatchEntryId == Guid.Empty) return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryId, serviceHeader);
                if (emolumentBatchEntry != null)
                {
                    emolumentBatchEntry.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchEntryStatus.ExceptionRaised;
                    emolumentBatchEntry.ExceptionMessage = exceptionMessage;
                    result = scope.SaveChanges(serviceHeader) > 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Called from the bulk save callback after the journals were written; the accountNumber
        /// parameter receives the customer's mobile line. The entry is re-sent to the broker only
        /// after this save wrote rows, and the broker call sits outside the scope.
        /// </summary>
        private bool AutowireEmolumentBatchEntry(Guid emolumentBatchEntryId, decimal availableBalance, string accountNumber, bool autowire, ServiceHeader serviceHeader)
        {
            var result = false;
            if (emolumentBatchEntryId == Guid.Empty) return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryId, serviceHeader);
                if (emolumentBatchEntry != null)
                {
                    emolumentBatchEntry.AutowireAmount = availableBalance;
                    emolumentBatchEntry.AutowireAccountNumber = accountNumber;
                    emolumentBatchEntry.Autowire = autowire;
                    result = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            if (result)
            {
                var emolumentBatchEntriesDTO = new EmolumentBatchEntryDTO { Id = emolumentBatchEntryId };
                _brokerService.ProcessEmolumentBatchEntries(DMLCommand.Dequeue, serviceHeader, new[] { emolumentBatchEntriesDTO });
            }

            return result;
        }

        /// <summary>
        /// Both conditions must hold: the entry has been third-party notified and is Posted.
        /// Anything else, including a second call on an entry already Reversed, returns false.
        /// </summary>
        private bool MarkEmolumentBatchEntryReversed(Guid emolumentBatchEntryId, ServiceHeader serviceHeader)
        {
            var result = false;
            if (emolumentBatchEntryId == Guid.Empty) return result;

            using (var scope = _dbContextScopeFactory.Create())
            {
                var emolumentBatchEntry = _emolumentBatchEntryRepository.Get(emolumentBatchEntryId, serviceHeader);
                if (emolumentBatchEntry != null && emolumentBatchEntry.IsThirdPartyNotified)
                {
                    if (emolumentBatchEntry.Status == (byte)Infrastructure.Crosscutting.Framework.Utils.BatchEntryStatus.Posted)
                    {
                        emolumentBatchEntry.Status = (byte)Infrastructure.Crosscutting.Framework.Utils.BatchEntryStatus.Reversed;
                        result = scope.SaveChanges(serviceHeader) > 0;
                    }
                }
            }
            return result;
        }
        #endregion
    }
}
