/*
 * Manages pay-to-Fosa events, each an amount split across entries, through a status lifecycle that
 * ends in journal postings. Creating an event with entries checks that the entries sum to its
 * amount. Reconciliation then sets the settlement ledger account and moves Status from Reconciling
 * to Reconciled, and auditing sets RecordStatus to Verified or Authorized. Posting moves Status to
 * Posting, builds journals from the entries and bulk-saves them, with a callback that marks
 * entries Posted or the event Failed; a Failed event can be reset to Reconciled. Writes run in
 * database scopes that join any ambient scope, and reads use read-only scopes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Domain.MainBoundedContext.AccountsModule.Aggregates.PayToFosaEventAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.PayToFosaEventEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.Seedwork;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.RegistryModule.Services;
using Application.MainBoundedContext.Services;
using Infrastructure.Crosscutting.Framework.Configuration;

namespace Application.MainBoundedContext.AccountsModule.Services
{
	/// <summary>
	/// Holds only the collaborators injected in the constructor. Every method reloads what it needs
	/// through the repositories, so no event state is kept between calls.
	/// </summary>
	public class PayToFosaEventAppService : IPayToFosaEventAppService
    {
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<PayToFosaEvent> _payToFosaEventRepository;
        private readonly IRepository<PayToFosaEventEntry> _payToFosaEventEntryRepository;
        /// <summary>
        /// Validates value dates during reconciliation and supplies the cached current posting
        /// period used when posting.
        /// </summary>
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        /// <summary>
        /// Supplies the cached settlement ledger mapping and builds the single-entry, double-entry
        /// and bulk-saved journal postings.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly IPayrollNumberAppService _payrollNumberAppService;
        /// <summary>
        /// Used only to read the total apportioned across an event's entries for the paged entry
        /// listing.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Receives update notifications for an event after a successful Verify audit and after a
        /// Failed event is reset to Reconciled.
        /// </summary>
        private readonly IBrokerService _brokerService;
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        public PayToFosaEventAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<PayToFosaEvent> payToFosaEventRepository,
            IRepository<PayToFosaEventEntry> payToFosaEventEntryRepository,
            IPostingPeriodAppService postingPeriodAppService,
            IJournalEntryPostingService journalEntryPostingService,
            ICustomerAccountAppService customerAccountAppService,
            IPayrollNumberAppService payrollNumberAppService,
            ISqlCommandAppService sqlCommandAppService,
            IBrokerService brokerService,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            // Every dependency is required. A missing one fails construction with
            // ArgumentNullException naming the parameter, instead of failing later inside a
            // service call.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (payToFosaEventRepository == null)
                throw new ArgumentNullException("payToFosaEventRepository");
            if (payToFosaEventEntryRepository == null)
                throw new ArgumentNullException("payToFosaEventEntryRepository");
            if (postingPeriodAppService == null)
                throw new ArgumentNullException("postingPeriodAppService");
            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");
            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");
            if (payrollNumberAppService == null)
                throw new ArgumentNullException("payrollNumberAppService");
            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");
            if (brokerService == null)
                throw new ArgumentNullException("brokerService");
            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");

            this._dbContextScopeFactory = dbContextScopeFactory;
            this._payToFosaEventRepository = payToFosaEventRepository;
            this._payToFosaEventEntryRepository = payToFosaEventEntryRepository;
            this._postingPeriodAppService = postingPeriodAppService;
            this._journalEntryPostingService = journalEntryPostingService;
            this._customerAccountAppService = customerAccountAppService;
            this._payrollNumberAppService = payrollNumberAppService;
            this._sqlCommandAppService = sqlCommandAppService;
            this._brokerService = brokerService;
            this._serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        /// <summary>
        /// Creates and saves a bare event from the DTO, with no entries and no sum check, and
        /// returns the saved entity projected back to a DTO carrying the new event's Id. A null DTO
        /// gives null.
        /// </summary>
        public async Task<PayToFosaEventDTO> AddNewPayToFosaEventAsync(PayToFosaEventDTO payToFosaEventDTO, ServiceHeader serviceHeader)
        {
            if (payToFosaEventDTO == null)
                return null;

            // JoinExisting makes this scope join any ambient scope already open on the call path
            // instead of always starting a separate one.
            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEvent = PayToFosaEventFactory.CreatePayToFosaEvent(payToFosaEventDTO.BranchId, payToFosaEventDTO.ChartOfAccountId, payToFosaEventDTO.TransactionId, payToFosaEventDTO.TransactionDate, payToFosaEventDTO.TransactionType, payToFosaEventDTO.AcctNo, payToFosaEventDTO.Amount, payToFosaEventDTO.BookedBalance, payToFosaEventDTO.ClearedBalance, payToFosaEventDTO.Currency, payToFosaEventDTO.CustMemoLine1, payToFosaEventDTO.CustMemoLine2, payToFosaEventDTO.CustMemoLine3, payToFosaEventDTO.EventType, payToFosaEventDTO.ExchangeRate, payToFosaEventDTO.Narration, payToFosaEventDTO.PaymentRef, payToFosaEventDTO.PostingDate, payToFosaEventDTO.ThirdPartyValueDate, payToFosaEventDTO.ValueDate);
                _payToFosaEventRepository.Add(payToFosaEvent, serviceHeader);
                await scope.SaveChangesAsync(serviceHeader);
                return payToFosaEvent.ProjectedAs<PayToFosaEventDTO>();
            }
        }

        /// <summary>
        /// Creates an event together with its entries, then reconciles it. Where the branch company
        /// does not enforce bank-to-bank verification, it also verifies the event straight away.
        /// Returns null when the event, the entry list or the list's content is missing. Otherwise
        /// it returns the reloaded event, which may still be only created or only reconciled if a
        /// later step returned false.
        /// </summary>
        public async Task<PayToFosaEventDTO> AddNewPayToFosaEventAsync(PayToFosaEventDTO payToFosaEventDTO, List<PayToFosaEventEntryDTO> payToFosaEventEntryDTOs, ServiceHeader serviceHeader)
        {
            if (payToFosaEventDTO == null || payToFosaEventEntryDTOs == null || !(payToFosaEventEntryDTOs.Any()))
                return null;

            // The entries must apportion the whole amount exactly before anything is saved. For an
            // amount of 1000, entries of 600 and 400 pass, while 600 and 300 (sum 900) throw and
            // nothing is written.
            if (payToFosaEventEntryDTOs.Sum(x => x.ApportionedAmount) != payToFosaEventDTO.Amount)
                throw new InvalidOperationException("Sorry, but apportioned values must be equal to amount!");

            // The returned DTO replaces the input so that the following steps use the saved
            // event's Id.
            payToFosaEventDTO = await AddNewPayToFosaEventAsync(payToFosaEventDTO, serviceHeader);

            if (payToFosaEventDTO != null)
            {
                // Entries are written against the new Id. If this returns false, the event stays
                // saved without entries and without reconciliation.
                if (await AddNewPayToFosaEventEntriesAsync(payToFosaEventDTO.Id, payToFosaEventEntryDTOs, serviceHeader))
                {
                    // The event is reloaded through the queryable projection, which supplies
                    // fields such as the branch company verification flag read below.
                    payToFosaEventDTO = await FindPayToFosaEventAsync(payToFosaEventDTO.Id, serviceHeader);
                    // Reconciliation throws rather than returning false when the value date is out
                    // of range or the settlement ledger mapping is missing. Such failures reach
                    // the caller after the event and entries have already gone through their
                    // saves.
                    if (await ReconcilePayToFosaEventAsync(payToFosaEventDTO, serviceHeader))
                    {
                        // A null flag is treated like enforcement: only an explicit false skips
                        // the separate verification step.
                        if (payToFosaEventDTO.BranchCompanyEnforceBankToBankReconciliationVerification.HasValue)
                        {
                            if (!payToFosaEventDTO.BranchCompanyEnforceBankToBankReconciliationVerification.Value)
                            {
                                //Bypass verifier step!
                                payToFosaEventDTO.AuditRemarks = "(Verification Bypassed)";
                                // Auto-verification goes through the normal audit path.
                                // RecordStatus becomes Verified, the current user is recorded as
                                // auditor, and the broker is notified just as for a manual Verify.
                                await AuditPayToFosaEventReconciliationAsync(payToFosaEventDTO, (int)PayToFosaEventAuthOption.Verify, serviceHeader);
                            }
                        }
                    }
                }
            }

            return payToFosaEventDTO;
        }

        /// <summary>
        /// Builds a new entity from the DTO with the same factory used for creation and hands it,
        /// together with the loaded entity, to the repository's Merge. No status is checked, so
        /// this applies at any stage of the lifecycle. Any non-negative save count, including zero,
        /// gives true; a null DTO, an empty Id or an unknown event gives false.
        /// </summary>
        public async Task<bool> UpdatePayToFosaEventAsync(PayToFosaEventDTO payToFosaEventDTO, ServiceHeader serviceHeader)
        {
            if (payToFosaEventDTO == null || payToFosaEventDTO.Id == Guid.Empty)
                return false;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEvent = await _payToFosaEventRepository.GetAsync(payToFosaEventDTO.Id, serviceHeader);
                if (payToFosaEvent != null)
                {
                    var updatedPayToFosaEvent = PayToFosaEventFactory.CreatePayToFosaEvent(payToFosaEventDTO.BranchId, payToFosaEventDTO.ChartOfAccountId, payToFosaEventDTO.TransactionId, payToFosaEventDTO.TransactionDate, payToFosaEventDTO.TransactionType, payToFosaEventDTO.AcctNo, payToFosaEventDTO.Amount, payToFosaEventDTO.BookedBalance, payToFosaEventDTO.ClearedBalance, payToFosaEventDTO.Currency, payToFosaEventDTO.CustMemoLine1, payToFosaEventDTO.CustMemoLine2, payToFosaEventDTO.CustMemoLine3, payToFosaEventDTO.EventType, payToFosaEventDTO.ExchangeRate, payToFosaEventDTO.Narration, payToFosaEventDTO.PaymentRef, payToFosaEventDTO.PostingDate, payToFosaEventDTO.ThirdPartyValueDate, payToFosaEventDTO.ValueDate);
                    _payToFosaEventRepository.Merge(payToFosaEvent, updatedPayToFosaEvent, serviceHeader);
                    return await scope.SaveChangesAsync(serviceHeader) >= 0;
                }
                return false;
            }
        }

        /// <summary>
        /// Moves an event from Reconciling to Reconciled after checking its value date and
        /// resolving the settlement ledger account. Validation failures throw. A missing event, or
        /// one not both Reconciling and Open, gives false with nothing saved.
        /// </summary>
        public async Task<bool> ReconcilePayToFosaEventAsync(PayToFosaEventDTO payToFosaEventDTO, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (payToFosaEventDTO == null)
                return result;

            //Validate Value Date!
            if (payToFosaEventDTO.ValueDate.HasValue)
            {
                // A null value date skips the range check entirely. Otherwise the posting period
                // service decides validity, honouring the DTO's override permission.
                if (!(_postingPeriodAppService.EvaluateValueDateValidity(
                        payToFosaEventDTO.ValueDate.Value, payToFosaEventDTO.ValueDateOverridePermitted, serviceHeader)))
                {
                    throw new ArgumentOutOfRangeException("ValueDate", "Sorry, but value date is out of range!");
                }
            }

            //Validate G/L!
            var systemGlRef = (int)SystemGeneralLedgerAccountCode.FosaSettlementAccount;
            // Whatever ledger account the caller supplied is replaced by the cached system mapping
            // for the settlement account code, so each reconciled event points at that account.
            // With no mapping the call throws before any data is read.
            var systemGlCode = _journalEntryPostingService.GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(systemGlRef, serviceHeader);

            if (systemGlCode != null)
            {
                payToFosaEventDTO.ChartOfAccountId = systemGlCode.ChartOfAccountId;
            }
            else
            {
                throw new ArgumentOutOfRangeException("GL", "Sorry, Pay-To-Fosa Settlement GL is invalid!");
            }

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEvent = await _payToFosaEventRepository.GetAsync(payToFosaEventDTO.Id, serviceHeader);
                // Both conditions guard the transition: a second reconcile of the same event finds
                // Reconciled and returns false.
                if (payToFosaEvent != null && payToFosaEvent.Status == (byte)PayToFosaEventStatus.Reconciling && payToFosaEvent.RecordStatus == (byte)PayToFosaEventRecordStatus.Open)
                {
                    // Branch and ledger account are copied only when set, so the stored values are
                    // kept otherwise. The value date is always copied, so a null in the DTO clears
                    // it.
                    if (payToFosaEventDTO.BranchId != null && payToFosaEventDTO.BranchId != Guid.Empty)
                        payToFosaEvent.BranchId = payToFosaEventDTO.BranchId;

                    if (payToFosaEventDTO.ChartOfAccountId != null && payToFosaEventDTO.ChartOfAccountId != Guid.Empty)
                        payToFosaEvent.ChartOfAccountId = payToFosaEventDTO.ChartOfAccountId;

                    payToFosaEvent.ValueDate = payToFosaEventDTO.ValueDate;
                    payToFosaEvent.Status = (byte)PayToFosaEventStatus.Reconciled;
                    payToFosaEvent.RecordStatus = (byte)PayToFosaEventRecordStatus.Open;

                    // Any non-negative count counts as success here, unlike the audit and marking
                    // helpers, which need at least one changed row.
                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Records a Verify or Authorize decision on the event's RecordStatus, with the caller's
        /// user name and time. Returns false for a null DTO, an option outside
        /// PayToFosaEventAuthOption, an unknown event or one still Reconciling. Status itself is
        /// not checked further, so auditing is also accepted at any later Status.
        /// </summary>
        public async Task<bool> AuditPayToFosaEventReconciliationAsync(PayToFosaEventDTO payToFosaEventDTO, int requestAuthOption, ServiceHeader serviceHeader)
        {
            bool result = false;

            // Enum.IsDefined rejects integers with no matching enum member before the cast below,
            // so the switch only ever sees declared options.
            if (payToFosaEventDTO == null || !(Enum.IsDefined(typeof(PayToFosaEventAuthOption), requestAuthOption)))
                return false;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEvent = await _payToFosaEventRepository.GetAsync(payToFosaEventDTO.Id, serviceHeader);
                if (payToFosaEvent == null || payToFosaEvent.Status == (byte)PayToFosaEventStatus.Reconciling)
                    return result;

                var authOption = (PayToFosaEventAuthOption)requestAuthOption;

                // Only Verify and Authorize change the entity; any other declared option changes
                // nothing here.
                switch (authOption)
                {
                    case PayToFosaEventAuthOption.Verify:
                        payToFosaEvent.RecordStatus = (byte)PayToFosaEventRecordStatus.Verified;
                        payToFosaEvent.AuditRemarks = payToFosaEventDTO.AuditRemarks;
                        payToFosaEvent.AuditedBy = serviceHeader.ApplicationUserName;
                        // AuditedDate takes the server's local time from DateTime.Now.
                        payToFosaEvent.AuditedDate = DateTime.Now;
                        break;
                    case PayToFosaEventAuthOption.Authorize:
                        payToFosaEvent.RecordStatus = (byte)PayToFosaEventRecordStatus.Authorized;
                        payToFosaEvent.AuditRemarks = payToFosaEventDTO.AuditRemarks;
                        payToFosaEvent.AuditedBy = serviceHeader.ApplicationUserName;
                        payToFosaEvent.AuditedDate = DateTime.Now;
                        break;
                }

                int count = await scope.SaveChangesAsync(serviceHeader);
                // Success needs at least one changed row reported by the save.
                result = count > 0;

                if (result)
                {
                    // Only a successful Verify is published to the broker; Authorize is recorded
                    // without notification. What gets published is the caller's DTO, not the
                    // entity updated above.
                    if (requestAuthOption == (int)PayToFosaEventAuthOption.Verify)
                    {
                        _brokerService.ProcessPayToFosaEvents(DMLCommand.Update, serviceHeader, payToFosaEventDTO);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Loads every event unfiltered. An empty result yields null rather than an empty list, so
        /// callers must check for null.
        /// </summary>
        public async Task<List<PayToFosaEventDTO>> FindPayToFosaEventsAsync(ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEvents = await _payToFosaEventRepository.GetAllAsync(serviceHeader);

                if (payToFosaEvents != null && payToFosaEvents.Any())
                {
                    return payToFosaEvents.ProjectedAsCollection<PayToFosaEventDTO>();
                }

                return null;
            }
        }

        /// <summary>
        /// Returns one page of events matching status, date range and text, with SequentialId as
        /// the sort order, plus the total match count for paging. Returns null only when the
        /// repository returns no page object.
        /// </summary>
        public async Task<PageCollectionInfo<PayToFosaEventDTO>> FindPayToFosaEventsAsync(int status, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var specification = PayToFosaEventSpecifications.PayToFosaEventWithDateAndFilter(status, startDate, endDate, text);
                var sortOrder = new List<string> { "SequentialId" };

                var payToFosaEvents = await this._payToFosaEventRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, sortOrder, false, serviceHeader);
                if (payToFosaEvents != null)
                {
                    var pageCollection = payToFosaEvents.PageCollection.ProjectedAsCollection<PayToFosaEventDTO>();
                    var itemsCount = payToFosaEvents.ItemsCount;

                    return new PageCollectionInfo<PayToFosaEventDTO>
                    {
                        PageCollection = pageCollection,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Reads the event as PayToFosaEventQueryableDTO and maps it to PayToFosaEventDTO. This is
        /// the read the create and post paths use to refresh an event. An empty Id returns null
        /// without touching the database.
        /// </summary>
        public async Task<PayToFosaEventDTO> FindPayToFosaEventAsync(Guid payToFosaEventId, ServiceHeader serviceHeader)
        {
            if (payToFosaEventId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var payToFosaEventQueryableDTO = await _payToFosaEventRepository.GetAsync<PayToFosaEventQueryableDTO>(payToFosaEventId, serviceHeader);
                    return payToFosaEventQueryableDTO != null ? payToFosaEventQueryableDTO.ProjectedAs<PayToFosaEventDTO>() : null;
                }
            }

            return null;
        }

        /// <summary>
        /// Same paging as the status-only overload, with record status added to the specification.
        /// </summary>
        public async Task<PageCollectionInfo<PayToFosaEventDTO>> FindPayToFosaEventsAsync(int status, int recordStatus, DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var specification = PayToFosaEventSpecifications.PayToFosaEventWithDateAndFilter(status, recordStatus, startDate, endDate, text);
                var sortOrder = new List<string> { "SequentialId" };

                var payToFosaEvents = await _payToFosaEventRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, sortOrder, false, serviceHeader);

                if (payToFosaEvents != null)
                {
                    var pageCollection = payToFosaEvents.PageCollection.ProjectedAsCollection<PayToFosaEventDTO>();
                    var itemsCount = payToFosaEvents.ItemsCount;

                    return new PageCollectionInfo<PayToFosaEventDTO>
                    {
                        PageCollection = pageCollection,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        /// <summary>
        /// Date-range and text variant of the paged search; no status argument is passed to the
        /// specification.
        /// </summary>
        public async Task<PageCollectionInfo<PayToFosaEventDTO>> FindPayToFosaEventsAsync(DateTime startDate, DateTime endDate, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var specification = PayToFosaEventSpecifications.PayToFosaEventWithDateAndFilter(startDate, endDate, text);
                var sortOrder = new List<string> { "SequentialId" };

                var payToFosaEvents = await _payToFosaEventRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, sortOrder, false, serviceHeader);

                if (payToFosaEvents != null)
                {
                    var pageCollection = payToFosaEvents.PageCollection.ProjectedAsCollection<PayToFosaEventDTO>();
                    var itemsCount = payToFosaEvents.ItemsCount;

                    return new PageCollectionInfo<PayToFosaEventDTO>
                    {
                        PageCollection = pageCollection,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

		/// <summary>
		/// Posts a reconciled event. It claims the event by moving Status to Posting, builds one
		/// main journal from its entries plus extra interest journals, and bulk-saves them with a
		/// callback. Returns false when the event cannot be claimed or no journal is built.
		/// Otherwise the result comes from the callback's row count or, when there is no posting
		/// period, from marking the event Failed.
		/// </summary>
		public async Task<bool> PostPayToFosaEventAsync(Guid payToFosaEventId, int moduleNavigationItemCode, ServiceHeader serviceHeader)
		{
			var result = false;

			List<PayToFosaEventEntryDTO> payToFosaEventEntryDTOs = null;

			//Mark as posted!
			var markedPosted = await MarkPayToFosaEventPostedAsync(payToFosaEventId, serviceHeader);

			// The Reconciled-to-Posting transition acts as the claim: a second call for the same
			// event finds Posting and stops here, so journals are built at most once per
			// successful claim.
			if (!(markedPosted))
				return false;

			// Bulk-save completion callback. It reads payToFosaEventEntryDTOs through the closure,
			// so that list must be loaded before BulkSave runs. On success every loaded entry that
			// was not rejected is marked Posted in one scope. The result follows the reported row
			// count whether or not an exception was raised.
			var cb = new Action<BulkCopyWrapper>(x =>
				{
					// A bulk-save failure marks the event Failed with the reported message. That
					// only takes effect while the event is still in Posting, and
					// UnPostPayToFosaEventAsync can then return it to Reconciled.
					if (x.ExceptionRaised)
					{
						MarkPayToFosaEventExceptionRaised(payToFosaEventId, x.ExceptionMessage, serviceHeader);
					}
					else
					{
						using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
						{
							// The list is non-null here, because journals, and so this callback,
							// exist only when the entry list was loaded.
							foreach (var payToFosaEventEntryDTO in payToFosaEventEntryDTOs)
							{
								// Each entry is reloaded so that its current stored status,
								// including any rejection saved during journal building, decides
								// the outcome rather than the status in the DTO.
								var payToFosaEventEntry = this._payToFosaEventEntryRepository.Get(payToFosaEventEntryDTO.Id, serviceHeader);
								if (payToFosaEventEntry != null && payToFosaEventEntry.Status == (byte)PayToFosaEventEntryStatus.Initiated)
								{
									payToFosaEventEntry.Status = (byte)PayToFosaEventEntryStatus.Posted;
								}
							}
							scope.SaveChanges(serviceHeader);
						}
					}

					result = x.RowCount > 0;
				});

			// The event is re-read after the claim so that its Status reflects the Posting value
			// just saved.
			var payToFosaEventDTO = await FindPayToFosaEventAsync(payToFosaEventId, serviceHeader);
			if (payToFosaEventDTO != null)
			{
				// Any Status other than Posting skips all journal building and returns false.
				if (payToFosaEventDTO.Status == (byte)PayToFosaEventStatus.Posting)
				{
					//Prepare Data before posting!
					if (payToFosaEventDTO.ChartOfAccountId == null || payToFosaEventDTO.ChartOfAccountId == Guid.Empty)
					{
						//Retrieve command posting settlement general ledger account!
						var systemGlRef = (int)SystemGeneralLedgerAccountCode.FosaSettlementAccount;
						// A reconciled event already carries the settlement account. This lookup
						// only fills it when the stored value is empty.
						var systemGlCode = this._journalEntryPostingService.GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(systemGlRef, serviceHeader);

						if (systemGlCode != null)
						{
							payToFosaEventDTO.ChartOfAccountId = systemGlCode.ChartOfAccountId;
						}
						else
						{
							// Marking Failed does not stop the method. The empty ledger account
							// then fails the check below, so no journal is built and false is
							// returned.
							MarkPayToFosaEventExceptionRaised(payToFosaEventId, "Invalid Pay-To-Fosa Settlement GL", serviceHeader);
						}
					}

					//Retrieve posting period!
					var postingPeriodDTO = this._postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
					// Without a current posting period, the event is marked Failed and the method
					// returns whether that marking saved. This happens before any entry is read.
					if (postingPeriodDTO == null)
					{
						result = MarkPayToFosaEventExceptionRaised(payToFosaEventId, "Invalid Posting Period", serviceHeader);
						return result;
					}

					//Prepare entry for posting!
					var journalCollection = new List<Journal>();
					// The same list loaded here is walked for journal building and later by the
					// callback.
					payToFosaEventEntryDTOs = await FindPayToFosaEventEntriesByPayToFosaEventIdAsync(payToFosaEventId, serviceHeader);

					// All of these must hold, or nothing is posted and the event stays in Posting:
					// entries present, settlement account and branch set, and the event amount
					// equal to the entries' sum. The sum can differ if the entries were replaced
					// after creation, since replacement does not check it.
					if (payToFosaEventEntryDTOs != null && payToFosaEventDTO.ChartOfAccountId != null && payToFosaEventDTO.ChartOfAccountId != Guid.Empty && payToFosaEventDTO.BranchId != null && payToFosaEventDTO.BranchId != Guid.Empty && payToFosaEventDTO.Amount == payToFosaEventEntryDTOs.Sum(x => x.ApportionedAmount))
					{
						// The shared service header's user name is replaced by the event's auditor
						// when one is recorded. The journals, and anything else that later uses
						// this header object, then carry that name.
						serviceHeader.ApplicationUserName = payToFosaEventDTO.AuditedBy ?? serviceHeader.ApplicationUserName;

						var itemReference = payToFosaEventDTO.PaymentRef;
						var t24TransactionSignature = EnumHelper.GetDescription(SystemTransactionCode.NewPayToFosaEvent);
						var cbaTransactionId = payToFosaEventDTO.Narration;
						// One main journal covers the whole event amount. Its reference is
						// PaymentRef, Narration goes in the transaction id position, and the
						// signature is the description of the NewPayToFosaEvent code.
						var journalEntry = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, payToFosaEventDTO.BranchId.Value, payToFosaEventDTO.Id, payToFosaEventDTO.Amount, t24TransactionSignature, cbaTransactionId, itemReference, moduleNavigationItemCode, (int)SystemTransactionCode.NewPayToFosaEvent, payToFosaEventDTO.ValueDate, serviceHeader);

						// Event types other than the two handled here add no lines, yet the main
						// journal is still added to the collection and bulk-saved.
						switch (payToFosaEventDTO.EventType)
						{
							case (int)PayToFosaEventType.BankToBankReconciliation:
								{
									// The settlement account takes the full amount negated, and
									// each entry below adds its positive share. With an amount of
									// 1000 split 600 and 400, the lines are -1000, +600 and +400.
									this._journalEntryPostingService.PerformSingleEntry(journalEntry, payToFosaEventDTO.ChartOfAccountId.Value, payToFosaEventDTO.Amount * decimal.MinusOne);

									foreach (var payToFosaEventEntryDTO in payToFosaEventEntryDTOs)
									{
										var instructionValue = payToFosaEventEntryDTO.ApportionedAmount;
										var cbaTransactionRemarks = payToFosaEventEntryDTO.Remarks;
										// A loan repayment mode description, when present, is
										// appended after a '>' so that remarks read as
										// Remarks>ModeDescription.
										if (!(string.IsNullOrWhiteSpace(payToFosaEventEntryDTO.LoanRepaymentModeDescription)))
											cbaTransactionRemarks = cbaTransactionRemarks + ">" + payToFosaEventEntryDTO.LoanRepaymentModeDescription;

										// Apportion values other than customer account or internal
										// account post nothing for the entry and do not reject it.
										switch (payToFosaEventEntryDTO.Apportion)
										{
											case (int)ApportionTo.CustomerAccount:
												{
													if (payToFosaEventEntryDTO.CustomerAccountId != null && payToFosaEventEntryDTO.CustomerAccountId != Guid.Empty)
													{
														// Product details are fetched onto this account
														// before its product code and target ledger accounts
														// are read below.
														CustomerAccountDTO customerAccountDTO = this._customerAccountAppService.FindCustomerAccountDTO(payToFosaEventEntryDTO.CustomerAccountId.Value, serviceHeader);
														this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader);

														// Product codes other than loan, savings and capital
														// match no case, so such an entry posts nothing and
														// is not rejected.
														var customerAccountProductType = (ProductCode)customerAccountDTO.CustomerAccountTypeProductCode;
														switch (customerAccountProductType)
														{
															case ProductCode.Loan:
															{
																// The remainder starts at zero. If the balance fetch
																// or a posting throws, the finally block below then
																// posts no excess before the exception propagates.
																var instructionValueRemainder = decimal.Zero;

																try
																{
																	this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader);

																	// Component values other than principal, interest
																	// and total balance leave the remainder at zero, so
																	// nothing is posted for the entry.
																	switch ((ApportionedComponent)payToFosaEventEntryDTO.ApportionedComponent)
																	{
																		case ApportionedComponent.Principal:
																		{
																			// The code treats a negative principal balance as
																			// the amount owed: it negates the balance, floors it
																			// at zero, then caps it by the instruction. With a
																			// balance of -700 and an instruction of 1000, 700 is
																			// posted and 300 remains as excess.
																			var loanPrincipalBalance = customerAccountDTO.PrincipalBalance;
																			var principalToPost = (loanPrincipalBalance * decimal.MinusOne) > decimal.Zero ? (loanPrincipalBalance * decimal.MinusOne) : decimal.Zero;
																			principalToPost = Math.Min(principalToPost, instructionValue);

																			//Perform Journal
																			//Single Entry!
																			this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, principalToPost, null, cbaTransactionRemarks);
																			//Calculate Remainder
																			instructionValueRemainder = instructionValue - principalToPost;
																		}
																		break;
																		case ApportionedComponent.Interest:
																		{
																			// Interest follows the same rule against the
																			// interest balance. A zero or positive balance posts
																			// zero, and the whole instruction becomes excess.
																			var loanInterestBalance = customerAccountDTO.InterestBalance;
																			var interestToPost = (loanInterestBalance * decimal.MinusOne) > decimal.Zero ? (loanInterestBalance * decimal.MinusOne) : decimal.Zero;
																			interestToPost = Math.Min(interestToPost, instructionValue);

																			//Perform Journal
																			//Single Entry!
																			this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, customerAccountDTO.Id, interestToPost, null, cbaTransactionRemarks);

																			//Double Entry!
																			var otherAndInterestCashJournalEntry = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, customerAccountDTO.BranchId, payToFosaEventDTO.Id, interestToPost, t24TransactionSignature, cbaTransactionId, string.Format("{0}>Interest Received", itemReference), moduleNavigationItemCode, (int)SystemTransactionCode.NewPayToFosaEvent, payToFosaEventDTO.ValueDate, serviceHeader, 0, true);
																			// Besides the credit to interest receivable, a
																			// separate journal for the same interest amount is
																			// built under the loan account's branch. It moves
																			// the amount between the interest received and
																			// interest charged accounts and is bulk-saved with
																			// the main journal.
																			this._journalEntryPostingService.PerformDoubleEntry(otherAndInterestCashJournalEntry, customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId, customerAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId, customerAccountDTO);
																			journalCollection.Add(otherAndInterestCashJournalEntry);

																			//Calculate Remainder
																			instructionValueRemainder = instructionValue - interestToPost;
																		}
																		break;
																		case ApportionedComponent.TotalBalance:
																		{
																			// Total balance settles penalty first, then
																			// interest, then principal, each capped by what the
																			// instruction has left. An instruction of 1000 with
																			// 50 penalty, 120 interest and 2000 principal owed
																			// posts 50, 120 and 830 with no excess. With 500
																			// principal owed, it posts 50, 120 and 500 and
																			// leaves 330 as excess.
																			var loanPrincipalBalance = customerAccountDTO.PrincipalBalance;
																			var principalToPost = (loanPrincipalBalance * decimal.MinusOne) > decimal.Zero ? (loanPrincipalBalance * decimal.MinusOne) : decimal.Zero;

																			var loanInterestBalance = customerAccountDTO.InterestBalance;
																			var interestToPost = (loanInterestBalance * decimal.MinusOne) > decimal.Zero ? (loanInterestBalance * decimal.MinusOne) : decimal.Zero;

																			var loanPenaltyReceivableChartOfAccountId = customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId;
																			// Penalty counts only when the product has a penalty
																			// receivable account. Without one it is zero, and
																			// the whole instruction goes to interest and
																			// principal.
																			var loanPenaltyBalance = (loanPenaltyReceivableChartOfAccountId.HasValue && loanPenaltyReceivableChartOfAccountId.Value != Guid.Empty) ? (customerAccountDTO.PenaltyBalance * decimal.MinusOne) : decimal.Zero;
																			var penaltyToPost = (loanPenaltyBalance) > decimal.Zero ? (loanPenaltyBalance) : decimal.Zero;

																			// instructionValueFinal accumulates what penalty and
																			// interest have used, so principal only gets the
																			// instruction minus both.
																			var instructionValueFinal = Math.Min(penaltyToPost, instructionValue);
																			penaltyToPost = instructionValueFinal;

																			interestToPost = Math.Min(interestToPost, (instructionValue - penaltyToPost));
																			instructionValueFinal = (instructionValueFinal + interestToPost);

																			principalToPost = Math.Min(principalToPost, (instructionValue - instructionValueFinal));

																			// The penalty line is written only under the same
																			// condition that allowed penaltyToPost to be
																			// non-zero.
																			if (customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.HasValue && customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value != Guid.Empty)
																				this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value, customerAccountDTO.Id, penaltyToPost, null, cbaTransactionRemarks);

																			this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, customerAccountDTO.Id, interestToPost, null, cbaTransactionRemarks);
																			//Double Entry!
																			var otherAndInterestCashJournalEntry = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, customerAccountDTO.BranchId, payToFosaEventDTO.Id, interestToPost, t24TransactionSignature, cbaTransactionId, string.Format("{0}>Interest Received", itemReference), moduleNavigationItemCode, (int)SystemTransactionCode.NewPayToFosaEvent, payToFosaEventDTO.ValueDate, serviceHeader, 0, true);
																			// As in the interest case, a separate double-entry
																			// journal for the interest amount is added, and it
																			// is created even when interestToPost is zero.
																			this._journalEntryPostingService.PerformDoubleEntry(otherAndInterestCashJournalEntry, customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId, customerAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId, customerAccountDTO);
																			journalCollection.Add(otherAndInterestCashJournalEntry);

																			this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, principalToPost, null, cbaTransactionRemarks);

																			// The remainder is the instruction less all three
																			// postings. For a non-negative instruction it is
																			// never negative, because each share was capped by
																			// what was left.
																			instructionValueRemainder = instructionValue - (interestToPost + principalToPost + penaltyToPost);
																		}
																		break;
																	}
																}
																finally
																{
																	// Any instruction left after paying the loan is
																	// credited as excess to another account of the same
																	// customer. The order is: a savings account whose
																	// product is marked default, else the first savings
																	// account, else the first capital account, else the
																	// loan account itself.
																	if (instructionValueRemainder > decimal.Zero)
																	{
																		CustomerAccountDTO receivingAccount = null;
																		try
																		{
																			// The lookup runs inside try/finally, so if it
																			// throws, the excess is still posted to the loan
																			// account before the exception propagates.
																			var customerAccounts = this._customerAccountAppService.FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(customerAccountDTO.CustomerId, new [] { (int)ProductCode.Savings, (int)ProductCode.Capital }, serviceHeader);
																			if (customerAccounts != null && customerAccounts.Any())
																			{
																				this._customerAccountAppService.FetchCustomerAccountsProductDescription(customerAccounts, serviceHeader);
																				// Savings accounts are considered first; capital
																				// accounts are used only when the customer has no
																				// savings account.
																				var customerAccountsOrdered = customerAccounts.Where(x => x.CustomerAccountTypeProductCode == (int)ProductCode.Savings);
																				if (customerAccountsOrdered != null && customerAccountsOrdered.Any())
																				{
																					if (customerAccountsOrdered.Any(x => x.CustomerAccountTypeTargetProductIsDefault == true))
																					{
																						receivingAccount = customerAccountsOrdered.Where(x => x.CustomerAccountTypeTargetProductIsDefault == true).FirstOrDefault();
																					}
																					else
																					{
																						receivingAccount = customerAccountsOrdered.FirstOrDefault();
																					}
																				}
																				else
																				{
																					var customerAccountsOrdered2 = customerAccounts.Where(x => x.CustomerAccountTypeProductCode == (int)ProductCode.Capital);
																					if (customerAccountsOrdered2 != null && customerAccountsOrdered2.Any())
																					{
																						receivingAccount = customerAccountsOrdered2.FirstOrDefault();
																					}
																				}
																			}
																		}
																		finally
																		{
																			if (receivingAccount != null)
																			{
																				// Excess lines carry the remark 'Excess - PaymentRef
																				// - TransactionId', with empty text in place of
																				// either value when it is null.
																				this._journalEntryPostingService.PerformSingleEntry(journalEntry, receivingAccount.CustomerAccountTypeTargetProductChartOfAccountId, receivingAccount.Id, instructionValueRemainder, null, "Excess - " + (payToFosaEventDTO.PaymentRef ?? "") + " - " + (payToFosaEventDTO.TransactionId ?? ""));
																			}
																			else
																			{
																				this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, instructionValueRemainder, null, "Excess - " + (payToFosaEventDTO.PaymentRef ?? "") + " - " + (payToFosaEventDTO.TransactionId ?? ""));
																			}
																		}
																	}
																}
															}
															break;
															case ProductCode.Savings:
																// Savings and capital entries take the full
																// instruction, with no balance check.
																this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, instructionValue, null, cbaTransactionRemarks);
																break;
															case ProductCode.Capital:
																this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, instructionValue, null, cbaTransactionRemarks);
																break;
														}
													}
													else
													{
														// Entries with no target account are marked
														// rejected. Their share is left out of the journal,
														// which the settlement leg still covers in full.
														await MarkPayToFosaEventEntryRejectedAsync(payToFosaEventEntryDTO.Id, "Invalid Credit Customer Account Identifier", serviceHeader);
													}
												}
												break;

											// An internal entry credits its own ledger account
											// with the full share and names no customer account.
											case (int)ApportionTo.InternalAccount:
												{
													if (payToFosaEventEntryDTO.ChartOfAccountId != null && payToFosaEventEntryDTO.ChartOfAccountId != Guid.Empty)
													{
														this._journalEntryPostingService.PerformSingleEntry(journalEntry, payToFosaEventEntryDTO.ChartOfAccountId.Value, instructionValue, null, cbaTransactionRemarks);
													}
													else
													{
														await MarkPayToFosaEventEntryRejectedAsync(payToFosaEventEntryDTO.Id, "Invalid Credit G/L Account Identifier", serviceHeader);
													}
												}
												break;
										}
									}
								}
								break;
							// Evaluated apportionment runs the other way: the settlement account
							// receives the positive amount, and each entry debits its source with
							// a negated share. An amount of 1000 split 700 and 300 gives +1000,
							// -700 and -300.
							case (int)PayToFosaEventType.EvaluatedApportionment:
								{
									this._journalEntryPostingService.PerformSingleEntry(journalEntry, payToFosaEventDTO.ChartOfAccountId.Value, payToFosaEventDTO.Amount);

									foreach (var payToFosaEventEntryDTO in payToFosaEventEntryDTOs)
									{
										var instructionValue = payToFosaEventEntryDTO.ApportionedAmount;
										// Unlike bank-to-bank entries, remarks here are not
										// extended with a loan repayment mode.
										var cbaTransactionRemarks = payToFosaEventEntryDTO.Remarks;

										switch (payToFosaEventEntryDTO.Apportion)
										{
											case (int)ApportionFrom.CustomerAccount:
												{
													if (payToFosaEventEntryDTO.CustomerAccountId != null && payToFosaEventEntryDTO.CustomerAccountId != Guid.Empty)
													{
														CustomerAccountDTO customerAccountDTO = this._customerAccountAppService.FindCustomerAccountDTO(payToFosaEventEntryDTO.CustomerAccountId.Value, serviceHeader);
														this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader);
														this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader);

														var customerAccountProductType = (ProductCode)customerAccountDTO.CustomerAccountTypeProductCode;
														switch (customerAccountProductType)
														{
															case ProductCode.Savings:
																// A savings source must stay strictly positive after
																// the debit. With 500 available, a share of 499
																// leaves 1 and posts, while a share of 500 leaves 0
																// and is rejected as overdrawn.
																if ((customerAccountDTO.AvailableBalance - instructionValue) > decimal.Zero)
																{
																	this._journalEntryPostingService.PerformSingleEntry(journalEntry, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, instructionValue * decimal.MinusOne, null, cbaTransactionRemarks);
																}
																else
																{
																	await MarkPayToFosaEventEntryRejectedAsync(payToFosaEventEntryDTO.Id, "Account Will Be Overdrawn", serviceHeader);
																}
																break;

															// Any non-savings source account is rejected rather
															// than debited.
															default:
																await MarkPayToFosaEventEntryRejectedAsync(payToFosaEventEntryDTO.Id, "Invalid Debit Customer Account. Expected a Savings Account", serviceHeader);
																break;
														}
													}
													else
													{
														await MarkPayToFosaEventEntryRejectedAsync(payToFosaEventEntryDTO.Id, "Invalid Debit Customer Account Identifier", serviceHeader);
													}
												}
												break;

											// Internal sources are debited without any balance
											// check.
											case (int)ApportionFrom.InternalAccount:
												{
													if (payToFosaEventEntryDTO.ChartOfAccountId != null && payToFosaEventEntryDTO.ChartOfAccountId != Guid.Empty)
													{
														this._journalEntryPostingService.PerformSingleEntry(journalEntry, payToFosaEventEntryDTO.ChartOfAccountId.Value, instructionValue * decimal.MinusOne, null, cbaTransactionRemarks);
													}
													else
													{
														await MarkPayToFosaEventEntryRejectedAsync(payToFosaEventEntryDTO.Id, "Invalid Debit G/L Account Identifier", serviceHeader);
													}
												}
												break;
										}
									}
								}
								break;
						}

						// The main journal is added after any interest journals built for its
						// entries, so it is last in the collection passed to BulkSave.
						journalCollection.Add(journalEntry);

						//Optimization!
						itemReference = null;
						t24TransactionSignature = null;
						cbaTransactionId = null;
						journalEntry = null;
					}

					// BulkSave runs only when at least one journal exists. When the checks above
					// fail, the callback never runs and result stays false.
					if (journalCollection.Any())
					{
						this._journalEntryPostingService.BulkSave(serviceHeader, cb, journalCollection);
					}

					payToFosaEventDTO = null;
					postingPeriodDTO = null;
				}
			}

			return result;
		}

        /// <summary>
        /// Returns a Failed event to Reconciled and clears its exception message, so that it can be
        /// claimed for posting again. Only Failed events qualify; an empty Id, an unknown event or
        /// any other status returns false.
        /// </summary>
        public async Task<bool> UnPostPayToFosaEventAsync(Guid payToFosaEventId, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (payToFosaEventId == Guid.Empty)
                return result;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEvent = await _payToFosaEventRepository.GetAsync(payToFosaEventId, serviceHeader);
                if (payToFosaEvent != null && payToFosaEvent.Status == (int)PayToFosaEventStatus.Failed)
                {
                    payToFosaEvent.Status = (int)PayToFosaEventStatus.Reconciled;
                    payToFosaEvent.ExceptionMessage = null;

                    int count = await scope.SaveChangesAsync(serviceHeader);
                    result = count > 0;
                }
            }

            // The broker is told after the scope closes, with a DTO carrying only the Id, and only
            // when the reset saved at least one row.
            if (result)
            {
                _brokerService.ProcessPayToFosaEvents(DMLCommand.Update, serviceHeader, new PayToFosaEventDTO() { Id = payToFosaEventId });
            }

            return result;
        }

        /// <summary>
        /// Adds one entry, in the Initiated status, to an existing event. Returns null when the DTO
        /// is null or the parent event is not found. The event's status is not checked, and the
        /// entry is not checked against the event amount.
        /// </summary>
        public async Task<PayToFosaEventEntryDTO> AddNewPayToFosaEventEntryAsync(PayToFosaEventEntryDTO payToFosaEventEntryDTO, ServiceHeader serviceHeader)
        {
            if (payToFosaEventEntryDTO == null)
                return null;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                // The variable holds the event entity, loaded only to confirm that the parent
                // exists.
                var payToFosaEventDTO = await _payToFosaEventRepository.GetAsync(payToFosaEventEntryDTO.PayToFosaEventId, serviceHeader);

                if (payToFosaEventDTO != null)
                {
                    var payToFosaEventEntry = PayToFosaEventEntryFactory.CreatePayToFosaEventEntry(payToFosaEventEntryDTO.PayToFosaEventId, payToFosaEventEntryDTO.CustomerAccountId, payToFosaEventEntryDTO.ChartOfAccountId, payToFosaEventEntryDTO.LoanRepaymentModeId, payToFosaEventEntryDTO.Apportion, payToFosaEventEntryDTO.ApportionedComponent, payToFosaEventEntryDTO.ApportionedAmount, payToFosaEventEntryDTO.Remarks);
                    payToFosaEventEntry.Status = (byte)PayToFosaEventEntryStatus.Initiated;
                    //Reset localized identifiers!
                    switch ((ApportionTo)payToFosaEventEntry.Apportion)
                    {
                        // Only the identifier matching the apportion target is kept: a
                        // customer-account entry loses any ledger account, and an internal entry
                        // loses any customer account. Other apportion values keep both.
                        case ApportionTo.CustomerAccount:
                            payToFosaEventEntry.ChartOfAccountId = null;
                            break;
                        case ApportionTo.InternalAccount:
                            payToFosaEventEntry.CustomerAccountId = null;
                            break;
                        default:
                            break;
                    }
                    this._payToFosaEventEntryRepository.Add(payToFosaEventEntry, serviceHeader);
                    await scope.SaveChangesAsync(serviceHeader);
                    return payToFosaEventEntry.ProjectedAs<PayToFosaEventEntryDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Adds all entries for the given event in one save, each Initiated and with the unused
        /// identifier cleared as in the single-entry add. The event Id is not looked up here. A
        /// null or empty list gives false; otherwise any non-negative save count gives true.
        /// </summary>
        public async Task<bool> AddNewPayToFosaEventEntriesAsync(Guid payToFosaEventId, List<PayToFosaEventEntryDTO> payToFosaEventEntryDTOs, ServiceHeader serviceHeader)
        {
            if (payToFosaEventEntryDTOs == null || !(payToFosaEventEntryDTOs.Any()))
                return false;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                //Add new entries!
                foreach (var payToFosaEventEntryDTO in payToFosaEventEntryDTOs)
                {
                    var payToFosaEventEntry = PayToFosaEventEntryFactory.CreatePayToFosaEventEntry(payToFosaEventId, payToFosaEventEntryDTO.CustomerAccountId, payToFosaEventEntryDTO.ChartOfAccountId, payToFosaEventEntryDTO.LoanRepaymentModeId, payToFosaEventEntryDTO.Apportion, payToFosaEventEntryDTO.ApportionedComponent, payToFosaEventEntryDTO.ApportionedAmount, payToFosaEventEntryDTO.Remarks);
                    payToFosaEventEntry.Status = (byte)PayToFosaEventEntryStatus.Initiated;
                    //Reset localized identifiers!
                    switch ((ApportionTo)payToFosaEventEntry.Apportion)
                    {
                        case ApportionTo.CustomerAccount:
                            payToFosaEventEntry.ChartOfAccountId = null;
                            break;
                        case ApportionTo.InternalAccount:
                            payToFosaEventEntry.CustomerAccountId = null;
                            break;
                        default:
                            break;
                    }
                    this._payToFosaEventEntryRepository.Add(payToFosaEventEntry, serviceHeader);
                }
                int count = await scope.SaveChangesAsync(serviceHeader);
                return count >= 0;
            }
        }

        /// <summary>
        /// Loads a single entry by Id, returning null for an empty Id or an unknown entry.
        /// </summary>
        public async Task<PayToFosaEventEntryDTO> FindPayToFosaEventEntryAsync(Guid payToFosaEventEntryId, ServiceHeader serviceHeader)
        {
            if (payToFosaEventEntryId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var payToFosaEventEntry = await _payToFosaEventEntryRepository.GetAsync(payToFosaEventEntryId, serviceHeader);
                    if (payToFosaEventEntry != null)
                    {
                        return payToFosaEventEntry.ProjectedAs<PayToFosaEventEntryDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the listed entries in one save, skipping empty Ids and entries that no longer
        /// exist. No event status is checked, so entries can be removed at any stage. A null list
        /// gives false.
        /// </summary>
        public async Task<bool> RemovePayToFosaEventEntriesAsync(List<PayToFosaEventEntryDTO> payToFosaEventEntryDTOs, ServiceHeader serviceHeader)
        {
            if (payToFosaEventEntryDTOs == null)
                return false;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                foreach (var payToFosaEventEntryDTO in payToFosaEventEntryDTOs)
                {
                    var payToFosaEventEntryId = payToFosaEventEntryDTO.Id;

                    if (payToFosaEventEntryId != Guid.Empty)
                    {
                        var payToFosaEventEntry = await _payToFosaEventEntryRepository.GetAsync(payToFosaEventEntryId, serviceHeader);
                        if (payToFosaEventEntry != null)
                        {
                            this._payToFosaEventEntryRepository.Remove(payToFosaEventEntry, serviceHeader);
                        }
                    }
                }
                int count = await scope.SaveChangesAsync(serviceHeader);
                return count >= 0;
            }
        }

        /// <summary>
        /// Replaces an event's whole entry set while it is still Reconciling: existing entries are
        /// removed and the new ones added, both in one save. An unknown event or a null collection
        /// gives false, and any other status throws. An empty collection just removes all entries,
        /// and the new entries are not checked to sum to the event amount.
        /// </summary>
        public async Task<bool> UpdatePayToFosaEventEntryCollectionAsync(Guid payToFosaEventId, List<PayToFosaEventEntryDTO> payToFosaEventEntryCollection, ServiceHeader serviceHeader)
        {
            if (payToFosaEventEntryCollection == null)
                return false;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEventDTO = await _payToFosaEventRepository.GetAsync(payToFosaEventId, serviceHeader);
                if (payToFosaEventDTO != null)
                {
                    // The message names the required and current statuses using their enum
                    // descriptions.
                    if (payToFosaEventDTO.Status != (int)PayToFosaEventStatus.Reconciling)
                        throw new InvalidOperationException(string.Format("Sorry, but the status of the target must be '{0}' - the current status is '{1}'.", EnumHelper.GetDescription(PayToFosaEventStatus.Reconciling), EnumHelper.GetDescription((PayToFosaEventStatus)payToFosaEventDTO.Status)));

                    // Existing entries come from the list query and are reloaded one by one so
                    // that the loaded entities can be removed.
                    var payToFosaEventEntryDTOs = await FindPayToFosaEventEntriesByPayToFosaEventIdAsync(payToFosaEventDTO.Id, serviceHeader);
                    if (payToFosaEventEntryDTOs != null && payToFosaEventEntryDTOs.Any())
                    {
                        //Delete all existing entries!
                        foreach (var payToFosaEventEntryDTO in payToFosaEventEntryDTOs)
                        {
                            var payToFosaEventEntry = await _payToFosaEventEntryRepository.GetAsync(payToFosaEventEntryDTO.Id, serviceHeader);
                            if (payToFosaEventEntry != null)
                            {
                                this._payToFosaEventEntryRepository.Remove(payToFosaEventEntry, serviceHeader);
                            }
                        }
                    }

                    if (payToFosaEventEntryCollection.Any())
                    {
                        //Add new entries!
                        foreach (var payToFosaEventEntryDTO in payToFosaEventEntryCollection)
                        {
                            var payToFosaEventEntry = PayToFosaEventEntryFactory.CreatePayToFosaEventEntry(payToFosaEventDTO.Id, payToFosaEventEntryDTO.CustomerAccountId, payToFosaEventEntryDTO.ChartOfAccountId, payToFosaEventEntryDTO.LoanRepaymentModeId, payToFosaEventEntryDTO.Apportion, payToFosaEventEntryDTO.ApportionedComponent, payToFosaEventEntryDTO.ApportionedAmount, payToFosaEventEntryDTO.Remarks);
                            payToFosaEventEntry.Status = (byte)PayToFosaEventEntryStatus.Initiated;
                            //Reset localized identifiers!
                            switch ((ApportionTo)payToFosaEventEntry.Apportion)
                            {
                                case ApportionTo.CustomerAccount:
                                    payToFosaEventEntry.ChartOfAccountId = null;
                                    break;
                                case ApportionTo.InternalAccount:
                                    payToFosaEventEntry.CustomerAccountId = null;
                                    break;
                                default:
                                    break;
                            }
                            this._payToFosaEventEntryRepository.Add(payToFosaEventEntry, serviceHeader);
                        }
                    }
                }
                else
                {
                    return false;
                }
                int count = await scope.SaveChangesAsync(serviceHeader);
                return count >= 0;
            }
        }

        /// <summary>
        /// Returns the event's entries as DTOs. An empty Id or no entries gives null, not an empty
        /// list, and the posting and replace paths check for that null.
        /// </summary>
        public async Task<List<PayToFosaEventEntryDTO>> FindPayToFosaEventEntriesByPayToFosaEventIdAsync(Guid payToFosaEventId, ServiceHeader serviceHeader)
        {
            if (payToFosaEventId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var specification = PayToFosaEventEntrySpecifications.PayToFosaEventEntryWithPayToFosaEventId(payToFosaEventId);
                    var payToFosaEventEntries = await _payToFosaEventEntryRepository.AllMatchingAsync(specification, serviceHeader);

                    if (payToFosaEventEntries != null && payToFosaEventEntries.Any())
                    {
                        return payToFosaEventEntries.ProjectedAsCollection<PayToFosaEventEntryDTO>();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns one page of an event's entries plus totals. ItemsCount counts the entries
        /// matching the filter, while the second count uses the event-only specification, so
        /// StatusEntries reads as matching over total, for example 3/10.
        /// </summary>
        public async Task<PageCollectionInfo<PayToFosaEventEntryDTO>> FindPayToFosaEventEntriesByPayToFosaEventIdAsync(Guid payToFosaEventId, int status, string text, int payToFosaEventEntryFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var specification = PayToFosaEventEntrySpecifications.PayToFosaEventEntryWithPayToFosaEventId(payToFosaEventId, status, text, payToFosaEventEntryFilter);
                var sortOrder = new List<string> { "SequentialId" };

                var payToFosaEventEntries = await _payToFosaEventEntryRepository.AllMatchingPagedAsync(specification, pageIndex, pageSize, sortOrder, true, serviceHeader);

                if (payToFosaEventEntries != null)
                {
                    var pageCollection = payToFosaEventEntries.PageCollection.ProjectedAsCollection<PayToFosaEventEntryDTO>();
                    var itemsCount = payToFosaEventEntries.ItemsCount;
                    var eventEntriesPostedCount = this._payToFosaEventEntryRepository.AllMatchingCount(PayToFosaEventEntrySpecifications.PayToFosaEventEntryWithPayToFosaEventId(payToFosaEventId), serviceHeader);
                    // The event amount is read from the first entry on the page. An empty page
                    // gives zero, which makes the shortage the negated apportioned total.
                    var eventAmount = (pageCollection.Count != 0) ? pageCollection[0].PayToFosaEventAmount : decimal.Zero;
                    // TotalShortage is the event amount minus this total: an event of 1000 with
                    // 850 apportioned shows a shortage of 150.
                    var eventEntriesPostedSum = this._sqlCommandAppService.FindPayToFosaEventEntriesTotal(payToFosaEventId, serviceHeader);

                    var pageInfo = new PageCollectionInfo<PayToFosaEventEntryDTO>
                    {
                        PageCollection = pageCollection,
                        ItemsCount = itemsCount,
                        TotalApportioned = eventEntriesPostedSum,
                        TotalShortage = eventAmount - eventEntriesPostedSum,
                        StatusEntries = string.Format("{0}/{1}", itemsCount, eventEntriesPostedCount)
                    };
                    return pageInfo;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns up to pageSize events matching the queueable specification for the given day
        /// cap, picked through the repository's random selection with SequentialId passed as the
        /// sort order, together with the match count.
        /// </summary>
        public async Task<PageCollectionInfo<PayToFosaEventDTO>> FindQueablePayToFosaEventsAsync(int pageSize, int daysCap, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var specification = PayToFosaEventSpecifications.QueablePayToFosaEvent(daysCap);
                var sortOrder = new List<string> { "SequentialId" };

                var payToFosaEvents = await this._payToFosaEventRepository.AllMatchingRandomAsync(specification, pageSize, sortOrder, true, serviceHeader);
                if (payToFosaEvents != null)
                {
                    var pageCollection = payToFosaEvents.PageCollection.ProjectedAsCollection<PayToFosaEventDTO>();
                    var itemsCount = payToFosaEvents.ItemsCount;

                    return new PageCollectionInfo<PayToFosaEventDTO>
                    {
                        PageCollection = pageCollection,
                        ItemsCount = itemsCount
                    };
                }

                return null;
            }
        }

        #region Helper Services

        /// <summary>
        /// Marks an entry Rejected, replacing its remarks with the given reason. It is called
        /// during journal building, so the callback later leaves the entry out when marking entries
        /// Posted. Returns true only when a row changed.
        /// </summary>
        private async Task<bool> MarkPayToFosaEventEntryRejectedAsync(Guid payToFosaEventEntryId, string remarks, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (payToFosaEventEntryId == Guid.Empty)
                return result;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEventEntry = await _payToFosaEventEntryRepository.GetAsync(payToFosaEventEntryId, serviceHeader);
                // Only an entry still Initiated, that is one not yet posted, can be rejected.
                if (payToFosaEventEntry != null && payToFosaEventEntry.Status == (int)PayToFosaEventEntryStatus.Initiated)
                {
                    payToFosaEventEntry.Status = (int)PayToFosaEventEntryStatus.Rejected;
                    payToFosaEventEntry.Remarks = remarks;

                    int count = await scope.SaveChangesAsync(serviceHeader);
                    result = count > 0;
                }
            }
            return result;
        }

        /// <summary>
        /// Synchronous, which lets the plain Action callback call it without awaiting. Moves an
        /// event from Posting to Failed and stores the message. Any other status, an empty Id or an
        /// unknown event gives false and changes nothing.
        /// </summary>
        private bool MarkPayToFosaEventExceptionRaised(Guid payToFosaEventId, string exceptionMessage, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (payToFosaEventId == Guid.Empty)
                return result;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEvent = _payToFosaEventRepository.Get(payToFosaEventId, serviceHeader);
                if (payToFosaEvent != null && payToFosaEvent.Status == (int)PayToFosaEventStatus.Posting)
                {
                    payToFosaEvent.Status = (int)PayToFosaEventStatus.Failed;
                    payToFosaEvent.ExceptionMessage = exceptionMessage;
                    result = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Claims a Reconciled event for posting by setting Posting. The status check makes this
        /// the gate that stops a second post of the same event. Returns true only when the change
        /// was saved.
        /// </summary>
        private async Task<bool> MarkPayToFosaEventPostedAsync(Guid payToFosaEventId, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (payToFosaEventId == Guid.Empty)
                return result;

            using (var scope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var payToFosaEvent = await _payToFosaEventRepository.GetAsync(payToFosaEventId, serviceHeader);
                if (payToFosaEvent != null && payToFosaEvent.Status == (int)PayToFosaEventStatus.Reconciled)
                {
                    payToFosaEvent.Status = (int)PayToFosaEventStatus.Posting;

                    int count = await scope.SaveChangesAsync(serviceHeader);
                    result = count > 0;
                }
            }
            return result;
        }

        #endregion
    }
}
