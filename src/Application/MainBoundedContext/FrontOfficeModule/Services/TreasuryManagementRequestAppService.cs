/*
 * Carries a treasury management request through its life: creation, authorization, posting to the
 * ledger, and reads. Creation saves the request as Submitted, but approves it at once when cash is
 * checked out to a cashier-type teller. Authorization moves a Submitted request to Approved or
 * Rejected. Posting reloads the request and requires it to be Approved. It then builds fiscal
 * counts and journals for the trail type and passes them to BulkSave, whose callback marks the
 * request Posted and returns the parent journal's integrity hash. Every method opens its scope
 * with JoinExisting, and the general ledger lookup resolves accounts with the same source and
 * destination pairing that posting uses.
 */
using System;
using System.Collections.Generic;
using Valrezo.EntityFramework.Interfaces;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TreasuryManagementRequestAgg;
using Domain.Seedwork;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Extensions;
using Application.MainBoundedContext.DTO;
using Domain.MainBoundedContext.ValueObjects;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.AccountsModule.Services;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FiscalCountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Application.MainBoundedContext.Services;
using Domain.Seedwork.Specification;
using System.Linq;
using Application.MainBoundedContext.DTO.Extensions;

namespace Application.MainBoundedContext.FrontOfficeModule.Services
{
    /// <summary>
    /// An appsevice implementation (specific to this BC) for TreasuryManagementRequest aggregate
    /// </summary>
    public class TreasuryManagementRequestAppService : ITreasuryManagementRequestAppService
    {
        #region Fields

        /// <summary>
        /// Creates the read-write and read-only scopes each method opens; all of them ask for
        /// JoinExisting, so a call made inside a caller's ambient scope shares that scope's
        /// context.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        /// <summary>
        /// Loads and adds TreasuryManagementRequest aggregates; both authorization and the posting
        /// callback re-read the entity through it rather than trusting the status on an incoming
        /// DTO.
        /// </summary>
        private readonly IRepository<TreasuryManagementRequest> _treasuryManagementRequestRepository;
        /// <summary>
        /// Resolves trail ids to teller DTOs; tellers supply a nullable ChartOfAccountId plus the
        /// shortage and excess accounts used for variance journals.
        /// </summary>
        private readonly ITellerAppService _tellerAppService;
        /// <summary>
        /// Resolves trail ids to treasury DTOs, whose ChartOfAccountId and BranchId feed fiscal
        /// counts and double entries.
        /// </summary>
        private readonly ITreasuryAppService _treasuryAppService;
        /// <summary>
        /// Resolves trail ids to bank linkage DTOs for the two substitution trail types, where one
        /// end of the trail is a bank linkage instead of a treasury.
        /// </summary>
        private readonly IBankLinkageAppService _bankLinkageAppService;
        /// <summary>
        /// Used only by the general ledger lookup, to turn a resolved chart of account id into a
        /// GeneralLedgerAccount.
        /// </summary>
        private readonly IChartOfAccountAppService _chartOfAccountAppService;
        /// <summary>
        /// Fills journals with their double entries and persists journals and fiscal counts
        /// together through BulkSave.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly ISqlCommandAppService _sqlCommandAppService;

        #endregion

        #region Constructor

        /// <summary>
        /// Requires every dependency at construction, so a misconfigured container fails here
        /// instead of at the first call that needs the missing service.
        /// </summary>
        public TreasuryManagementRequestAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<TreasuryManagementRequest> treasuryManagementRequestRepository,
            ITellerAppService tellerAppService,
            ITreasuryAppService treasuryAppService,
            IBankLinkageAppService bankLinkageAppService,
            IChartOfAccountAppService chartOfAccountAppService,
            IJournalEntryPostingService journalEntryPostingService,
            ISqlCommandAppService sqlCommandAppService)
        {
            // The checks run in parameter order, so when several arguments are null only the first
            // one is named in the exception.
            if (dbContextScopeFactory == null) { throw new ArgumentNullException("dbContextScopeFactory"); }
            if (treasuryManagementRequestRepository == null) { throw new ArgumentNullException("treasuryManagementRequestRepository"); }
            if (tellerAppService == null) { throw new ArgumentNullException("tellerAppService"); }
            if (treasuryAppService == null) { throw new ArgumentNullException("treasuryAppService"); }
            if (bankLinkageAppService == null) { throw new ArgumentNullException("bankLinkageAppService"); }
            if (chartOfAccountAppService == null) { throw new ArgumentNullException("chartOfAccountAppService"); }
            if (journalEntryPostingService == null) { throw new ArgumentNullException("journalEntryPostingService"); }
            if (sqlCommandAppService == null) { throw new ArgumentNullException("sqlCommandAppService"); }

            // Assignment happens only after every check has passed, so a half-built instance is
            // never produced.
            _dbContextScopeFactory = dbContextScopeFactory;
            _treasuryManagementRequestRepository = treasuryManagementRequestRepository;
            _tellerAppService = tellerAppService;
            _treasuryAppService = treasuryAppService;
            _bankLinkageAppService = bankLinkageAppService;
            _chartOfAccountAppService = chartOfAccountAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _sqlCommandAppService = sqlCommandAppService;
        }

        #endregion

        #region ITreasuryManagementRequestAppService Members

        /// <summary>
        /// Adds a new TreasuryManagementRequest
        /// </summary>
        /// <param name="treasuryManagementRequestDTO">TreasuryManagementRequestDTO to add</param>
        /// <param name="serviceHeader">ServiceHeader</param>
        /// <returns>Added TreasuryManagementRequestDTO</returns>
        public TreasuryManagementRequestDTO AddNewTreasuryManagementRequest(TreasuryManagementRequestDTO treasuryManagementRequestDTO, ServiceHeader serviceHeader)
        {
            // A null DTO returns null straight away without opening a scope or touching the
            // repository.
            if (treasuryManagementRequestDTO != null)
            {
                // The scope is disposed when the using block ends, after SaveChanges and the
                // projection have run.
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    // The trail holds the type and the source and destination ids and
                    // descriptions; posting later rebuilds an identical trail from the stored
                    // request, so these five values decide which accounts will be used.
                    TreasuryTrail treasuryTrail = new TreasuryTrail(treasuryManagementRequestDTO.TreasuryTrailType, treasuryManagementRequestDTO.TreasuryTrailSourceId, treasuryManagementRequestDTO.TreasuryTrailSourceDescription, treasuryManagementRequestDTO.TreasuryTrailDestinationId, treasuryManagementRequestDTO.TreasuryTrailDestinationDescription);

                    // The denomination counts go in a fixed order, from one thousand down to fifty
                    // cents; the same order is repeated in every posting case and must match the
                    // Denomination constructor.
                    Denomination denomination = new Denomination(treasuryManagementRequestDTO.DenominationOneThousandValue, treasuryManagementRequestDTO.DenominationFiveHundredValue,
                        treasuryManagementRequestDTO.DenominationTwoHundredValue, treasuryManagementRequestDTO.DenominationOneHundredValue, treasuryManagementRequestDTO.DenominationFiftyValue,
                        treasuryManagementRequestDTO.DenominationFourtyValue, treasuryManagementRequestDTO.DenominationTwentyValue, treasuryManagementRequestDTO.DenominationTenValue, treasuryManagementRequestDTO.DenominationFiveValue,
                        treasuryManagementRequestDTO.DenominationOneValue, treasuryManagementRequestDTO.DenominationFiftyCentValue);

                    // The factory receives the branch, posting period, trail, denomination,
                    // descriptions, reference and variance; status and authorization fields are
                    // set afterwards below.
                    TreasuryManagementRequest treasuryManagementRequest = TreasuryManagementRequestFactory.CreateTreasuryManagementRequest(treasuryManagementRequestDTO.BranchId,
                        treasuryManagementRequestDTO.PostingPeriodId, treasuryTrail, denomination, treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription,
                        treasuryManagementRequestDTO.Reference, treasuryManagementRequestDTO.Variance);

                    // Every new request starts as Submitted; only the auto-approval branch below
                    // can change that before the save.
                    treasuryManagementRequest.Status = (byte)TreasuryManagementRequestStatus.Submitted;

                    // The In check has a single value, so this branch runs only for
                    // CheckOutToTeller trails; every other trail type needs explicit
                    // authorization.
                    if (treasuryManagementRequestDTO.TreasuryTrailType.In((int)TreasuryTrailType.CheckOutToTeller))
                    {
                        // For a checkout the destination id is a teller id, so it is looked up as
                        // a teller.
                        TellerDTO tellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                        // Auto-approval needs a teller that was found and is of one of the three
                        // listed types. For example, a Cashier destination makes the request
                        // Approved and ready to post at once, while a missing teller or any other
                        // type leaves it Submitted.
                        if (tellerDTO != null && tellerDTO.Type.In((int)TellerType.Cashier, (int)TellerType.IntegratedPayingCashier, (int)TellerType.MobileTeller))
                        {
                            //Auto approve
                            treasuryManagementRequest.Status = (byte)TreasuryManagementRequestStatus.Approved;
                            // The remark joins the teller's type description and description with
                            // " <> ", giving for example "Cashier <> Front Desk".
                            treasuryManagementRequest.AuthorizationRemarks = tellerDTO.TypeDescription + " <> " + tellerDTO.Description;
                            // The current application user is recorded as the authorizer even
                            // though no separate approval step took place.
                            treasuryManagementRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                            // DateTime.Now gives local server time, the same clock used by
                            // authorization and posting.
                            treasuryManagementRequest.AuthorizedDate = DateTime.Now;

                        }
                    }

                    // The add and the save share one scope, so the auto-approval fields are
                    // persisted together with the new request.
                    _treasuryManagementRequestRepository.Add(treasuryManagementRequest, serviceHeader);
                    dbContextScope.SaveChanges(serviceHeader);

                    // The result is projected from the new entity, not the incoming DTO, so it
                    // reflects the status decided above.
                    return treasuryManagementRequest.ProjectedAs<TreasuryManagementRequestDTO>();
                }
            }
            else
            {
                // Callers receive null only when they passed null.
                return null;
            }
        }

        /// <summary>
        /// Authorizes a specific TreasuryManagementRequest
        /// </summary>
        /// <param name="treasuryManagementRequestDTO">TreasuryManagementRequest to authorize</param>
        /// <param name="treasuryManagementRequestAuthOption"> 1 => Sets Status to Approved(2), 2 => Sets Status to Rejected(4)</param>
        /// <param name="serviceHeader">ServiceHeader</param>
        /// <returns>True if a specific TreasuryManagementRequest authorized else false</returns>
        public bool AuthorizeTreasuryManagementRequest(TreasuryManagementRequestDTO treasuryManagementRequestDTO, int treasuryManagementRequestAuthOption, ServiceHeader serviceHeader)
        {
            // Stays false for a null DTO, an undefined option, a missing request or a request that
            // is not Submitted.
            bool result = false;

            // Enum.IsDefined rejects any integer that is not a member of
            // TreasuryManagementRequestAuthOption, so out-of-range options return false without
            // opening a scope.
            if (treasuryManagementRequestDTO != null && Enum.IsDefined(typeof(TreasuryManagementRequestAuthOption), treasuryManagementRequestAuthOption))
            {
                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    // The stored entity is loaded by id; from the DTO only Id and
                    // AuthorizationRemarks are used.
                    TreasuryManagementRequest treasuryManagementRequest = _treasuryManagementRequestRepository.Get(treasuryManagementRequestDTO.Id, serviceHeader);

                    // Only Submitted requests can be authorized. A request that is already
                    // Approved, Rejected or Posted returns false and its authorization fields stay
                    // as they are, so a repeated call cannot overwrite the earlier decision.
                    if (treasuryManagementRequest != null && treasuryManagementRequest.Status == (byte)TreasuryManagementRequestStatus.Submitted)
                    {
                        // IsDefined has already limited the option to enum members; Approve and
                        // Reject are the two cases handled here.
                        switch ((TreasuryManagementRequestAuthOption)treasuryManagementRequestAuthOption)
                        {
                            case TreasuryManagementRequestAuthOption.Approve:

                                treasuryManagementRequest.Status = (byte)TreasuryManagementRequestStatus.Approved;
                                break;

                            case TreasuryManagementRequestAuthOption.Reject:

                                treasuryManagementRequest.Status = (byte)TreasuryManagementRequestStatus.Rejected;
                                break;
                        }

                        // Remarks, authorizer and date are written for both approval and
                        // rejection, so a rejected request also records who rejected it and when.
                        treasuryManagementRequest.AuthorizationRemarks = treasuryManagementRequestDTO.AuthorizationRemarks;
                        treasuryManagementRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                        treasuryManagementRequest.AuthorizedDate = DateTime.Now;

                        // SaveChanges returns a row count; the result is true whenever that count
                        // is zero or more.
                        result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }
            }

            // Returns the flag set inside the scope, or the initial false when any precondition
            // failed.
            return result;
        }

        /// <summary>
        /// Posts a specific TreasuryManagementRequest
        /// </summary>
        /// <param name="treasuryManagementRequestDTO">TreasuryManagementRequest to Post</param>
        /// <param name="moduleNavigationItemCode">Module navigation item code</param>
        /// <param name="serviceHeader">ServiceHeader</param>
        /// <returns>Integrity DTO</returns>
        public MediaDTO PostTreasuryManagementRequest(TreasuryManagementRequestDTO treasuryManagementRequestDTO, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            // Remains null unless the BulkSave callback finds a parent journal, so null tells the
            // caller that nothing was posted.
            MediaDTO integrityHash = null;

            // The request is reloaded by Id, so status, amounts, trail and denominations all come
            // from the stored record and every other field on the caller's DTO is ignored.
            if (treasuryManagementRequestDTO != null)
                treasuryManagementRequestDTO = FindTreasuryManagementRequest(treasuryManagementRequestDTO.Id, serviceHeader);

            // A null DTO, or an id that matches no stored request, returns null.
            if (treasuryManagementRequestDTO != null)
            {
                // Only Approved requests post. Submitted, Rejected and already Posted requests
                // fall through and return null, which stops a request from being posted twice once
                // the callback has set it to Posted.
                if (treasuryManagementRequestDTO.Status == (byte)TreasuryManagementRequestStatus.Approved)
                {
                    // Both lists collect entities in memory; nothing is written until BulkSave
                    // receives them after the switch.
                    List<FiscalCount> fiscalCounts = new List<FiscalCount>();
                    List<Journal> journals = new List<Journal>();

                    // The stored integer trail type is cast to the enum; a value that matches no
                    // case below leaves both lists empty.
                    TreasuryTrailType treasuryTrailType = (TreasuryTrailType)treasuryManagementRequestDTO.TreasuryTrailType;

                    // Each case resolves the source and destination, then builds a Posted fiscal
                    // count and a parent journal for TotalValue. It then performs a double entry
                    // between the two resolved accounts in the order passed. If either lookup
                    // returns null, that case adds nothing.
                    switch (treasuryTrailType)
                    {
                        // A deposit from a bank linkage (source) into a treasury (destination).
                        case TreasuryTrailType.SubstitutionOfCSBranch:

                            BankLinkageDTO sourceBankLinkageDTO = _bankLinkageAppService.FindBankLinkage(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);
                            TreasuryDTO destinationTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                            // Both ends must resolve; otherwise the lists stay empty.
                            if (sourceBankLinkageDTO != null && destinationTreasuryDTO != null)
                            {
                                // The trail is rebuilt from the stored request's values, so it
                                // matches the one saved at creation.
                                TreasuryTrail treasuryTrail = new TreasuryTrail(treasuryManagementRequestDTO.TreasuryTrailType, treasuryManagementRequestDTO.TreasuryTrailSourceId, treasuryManagementRequestDTO.TreasuryTrailSourceDescription, treasuryManagementRequestDTO.TreasuryTrailDestinationId, treasuryManagementRequestDTO.TreasuryTrailDestinationDescription);

                                Denomination denomination = new Denomination(treasuryManagementRequestDTO.DenominationOneThousandValue, treasuryManagementRequestDTO.DenominationFiveHundredValue,
                                treasuryManagementRequestDTO.DenominationTwoHundredValue, treasuryManagementRequestDTO.DenominationOneHundredValue, treasuryManagementRequestDTO.DenominationFiftyValue,
                                treasuryManagementRequestDTO.DenominationFourtyValue, treasuryManagementRequestDTO.DenominationTwentyValue, treasuryManagementRequestDTO.DenominationTenValue, treasuryManagementRequestDTO.DenominationFiveValue,
                                treasuryManagementRequestDTO.DenominationOneValue, treasuryManagementRequestDTO.DenominationFiftyCentValue);

                                // The fiscal count is booked to the source bank linkage's account
                                // under the substitution deposit transaction code.
                                FiscalCount fiscalCount = FiscalCountFactory.CreateFiscalCount(treasuryManagementRequestDTO.BranchId, treasuryManagementRequestDTO.PostingPeriodId, sourceBankLinkageDTO.ChartOfAccountId, treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, treasuryTrail, denomination, (int)ModuleNavigationItem.TreasuryManagementRequestDepositPayOutOfSubstitutedCSBranch);
                                // Counts are created as Posted, because they are written in the
                                // same BulkSave as their journals.
                                fiscalCount.Status = (byte)FiscalCountStatus.Posted;
                                fiscalCounts.Add(fiscalCount);

                                // A null parent id makes this a parent journal; it points at the
                                // fiscal count's id and carries both the caller's module
                                // navigation code and this case's transaction code.
                                Journal journal = JournalFactory.CreateJournal(null, treasuryManagementRequestDTO.PostingPeriodId, treasuryManagementRequestDTO.BranchId, fiscalCount.Id, treasuryManagementRequestDTO.TotalValue,
                                    treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, moduleNavigationItemCode,
                                    (int)ModuleNavigationItem.TreasuryManagementRequestDepositPayOutOfSubstitutedCSBranch, null, serviceHeader);

                                // Moves TotalValue between the bank linkage account and the
                                // treasury account, in that order.
                                _journalEntryPostingService.PerformDoubleEntry(journal, sourceBankLinkageDTO.ChartOfAccountId, destinationTreasuryDTO.ChartOfAccountId);

                                journals.Add(journal);
                            }
                            break;

                        // The reverse of the substitution case: a treasury is the source and a
                        // bank linkage is the destination.
                        case TreasuryTrailType.WithdrawalForSubstitutionOfCSBranch:

                            TreasuryDTO sourceTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);
                            BankLinkageDTO destinationBankLinkageDTO = _bankLinkageAppService.FindBankLinkage(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                            // As in the other cases, a failed lookup on either end skips posting
                            // for this trail.
                            if (sourceTreasuryDTO != null && destinationBankLinkageDTO != null)
                            {
                                TreasuryTrail treasuryTrail = new TreasuryTrail(treasuryManagementRequestDTO.TreasuryTrailType, treasuryManagementRequestDTO.TreasuryTrailSourceId, treasuryManagementRequestDTO.TreasuryTrailSourceDescription, treasuryManagementRequestDTO.TreasuryTrailDestinationId, treasuryManagementRequestDTO.TreasuryTrailDestinationDescription);

                                Denomination denomination = new Denomination(treasuryManagementRequestDTO.DenominationOneThousandValue, treasuryManagementRequestDTO.DenominationFiveHundredValue,
                                treasuryManagementRequestDTO.DenominationTwoHundredValue, treasuryManagementRequestDTO.DenominationOneHundredValue, treasuryManagementRequestDTO.DenominationFiftyValue,
                                treasuryManagementRequestDTO.DenominationFourtyValue, treasuryManagementRequestDTO.DenominationTwentyValue, treasuryManagementRequestDTO.DenominationTenValue, treasuryManagementRequestDTO.DenominationFiveValue,
                                treasuryManagementRequestDTO.DenominationOneValue, treasuryManagementRequestDTO.DenominationFiftyCentValue);

                                // The fiscal count is booked to the source treasury's account.
                                FiscalCount fiscalCount = FiscalCountFactory.CreateFiscalCount(treasuryManagementRequestDTO.BranchId, treasuryManagementRequestDTO.PostingPeriodId, sourceTreasuryDTO.ChartOfAccountId, treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, treasuryTrail, denomination, (int)ModuleNavigationItem.TreasuryManagementRequestWithdrawalForSubstitutionOfCSBranch);
                                fiscalCount.Status = (byte)FiscalCountStatus.Posted;
                                fiscalCounts.Add(fiscalCount);

                                Journal journal = JournalFactory.CreateJournal(null, treasuryManagementRequestDTO.PostingPeriodId, treasuryManagementRequestDTO.BranchId, fiscalCount.Id, treasuryManagementRequestDTO.TotalValue,
                                    treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, moduleNavigationItemCode,
                                    (int)ModuleNavigationItem.TreasuryManagementRequestWithdrawalForSubstitutionOfCSBranch, null, serviceHeader);

                                // The treasury account comes first and the bank linkage account
                                // second, the reverse of the substitution deposit.
                                _journalEntryPostingService.PerformDoubleEntry(journal, sourceTreasuryDTO.ChartOfAccountId, destinationBankLinkageDTO.ChartOfAccountId);

                                journals.Add(journal);
                            }
                            break;

                        // Cash leaves a treasury (source) for a teller (destination).
                        case TreasuryTrailType.CheckOutToTeller:

                            TreasuryDTO sourceTeasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);
                            TellerDTO destinationTellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                            // Only null DTOs are checked here; unlike the general ledger lookup,
                            // the teller's nullable account is not tested with HasValue.
                            if (sourceTeasuryDTO != null && destinationTellerDTO != null)
                            {
                                TreasuryTrail treasuryTrail = new TreasuryTrail(treasuryManagementRequestDTO.TreasuryTrailType, treasuryManagementRequestDTO.TreasuryTrailSourceId, treasuryManagementRequestDTO.TreasuryTrailSourceDescription, treasuryManagementRequestDTO.TreasuryTrailDestinationId, treasuryManagementRequestDTO.TreasuryTrailDestinationDescription);

                                Denomination denomination = new Denomination(treasuryManagementRequestDTO.DenominationOneThousandValue, treasuryManagementRequestDTO.DenominationFiveHundredValue,
                                treasuryManagementRequestDTO.DenominationTwoHundredValue, treasuryManagementRequestDTO.DenominationOneHundredValue, treasuryManagementRequestDTO.DenominationFiftyValue,
                                treasuryManagementRequestDTO.DenominationFourtyValue, treasuryManagementRequestDTO.DenominationTwentyValue, treasuryManagementRequestDTO.DenominationTenValue, treasuryManagementRequestDTO.DenominationFiveValue,
                                treasuryManagementRequestDTO.DenominationOneValue, treasuryManagementRequestDTO.DenominationFiftyCentValue);

                                // The fiscal count is booked to the source treasury's account
                                // under the check-out-to-teller code.
                                FiscalCount fiscalCount = FiscalCountFactory.CreateFiscalCount(treasuryManagementRequestDTO.BranchId, treasuryManagementRequestDTO.PostingPeriodId, sourceTeasuryDTO.ChartOfAccountId, treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, treasuryTrail, denomination, (int)ModuleNavigationItem.TreasuryManagementRequestCheckOutCashToTeller);
                                fiscalCount.Status = (byte)FiscalCountStatus.Posted;
                                fiscalCounts.Add(fiscalCount);

                                Journal journal = JournalFactory.CreateJournal(null, treasuryManagementRequestDTO.PostingPeriodId, treasuryManagementRequestDTO.BranchId, fiscalCount.Id, treasuryManagementRequestDTO.TotalValue,
                                    treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, moduleNavigationItemCode,
                                    (int)ModuleNavigationItem.TreasuryManagementRequestCheckOutCashToTeller, null, serviceHeader);

                                // The teller's ChartOfAccountId is nullable; if it has no value,
                                // .Value throws InvalidOperationException before anything is
                                // saved.
                                _journalEntryPostingService.PerformDoubleEntry(journal, sourceTeasuryDTO.ChartOfAccountId, destinationTellerDTO.ChartOfAccountId.Value);

                                journals.Add(journal);
                            }
                            break;

                        // Moves inventory between two treasuries; both ids are resolved through
                        // the treasury service.
                        case TreasuryTrailType.TreasuryInventoryTransfer:


                            TreasuryDTO tiTreasuryManagementRequestSourceTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);
                            TreasuryDTO tiTreasuryManagementRequestDestinationTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                            // Both treasuries must exist for anything to be posted.
                            if (tiTreasuryManagementRequestSourceTreasuryDTO != null && tiTreasuryManagementRequestDestinationTreasuryDTO != null)
                            {
                                TreasuryTrail treasuryTrail = new TreasuryTrail(treasuryManagementRequestDTO.TreasuryTrailType, treasuryManagementRequestDTO.TreasuryTrailSourceId, treasuryManagementRequestDTO.TreasuryTrailSourceDescription, treasuryManagementRequestDTO.TreasuryTrailDestinationId, treasuryManagementRequestDTO.TreasuryTrailDestinationDescription);

                                Denomination denomination = new Denomination(treasuryManagementRequestDTO.DenominationOneThousandValue, treasuryManagementRequestDTO.DenominationFiveHundredValue,
                                treasuryManagementRequestDTO.DenominationTwoHundredValue, treasuryManagementRequestDTO.DenominationOneHundredValue, treasuryManagementRequestDTO.DenominationFiftyValue,
                                treasuryManagementRequestDTO.DenominationFourtyValue, treasuryManagementRequestDTO.DenominationTwentyValue, treasuryManagementRequestDTO.DenominationTenValue, treasuryManagementRequestDTO.DenominationFiveValue,
                                treasuryManagementRequestDTO.DenominationOneValue, treasuryManagementRequestDTO.DenominationFiftyCentValue);

                                // The first count uses the request's branch and the source
                                // treasury's account.
                                FiscalCount sourceFiscalCount = FiscalCountFactory.CreateFiscalCount(treasuryManagementRequestDTO.BranchId, treasuryManagementRequestDTO.PostingPeriodId,
                                    tiTreasuryManagementRequestSourceTreasuryDTO.ChartOfAccountId, treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription,
                                    treasuryManagementRequestDTO.Reference, treasuryTrail, denomination, (int)ModuleNavigationItem.TreasuryManagementRequestTreasuryInventoryTransfer);
                                sourceFiscalCount.Status = (byte)FiscalCountStatus.Posted;
                                // Unlike the other cases, this one adds two fiscal counts, one for
                                // each treasury.
                                fiscalCounts.Add(sourceFiscalCount);

                                // The second count takes its BranchId from the destination
                                // treasury rather than from the request, so a transfer between
                                // branches puts each count in the branch that holds that treasury;
                                // both counts share the same trail and denomination.
                                FiscalCount destinationFiscalCount = FiscalCountFactory.CreateFiscalCount(tiTreasuryManagementRequestDestinationTreasuryDTO.BranchId, treasuryManagementRequestDTO.PostingPeriodId,
                                    tiTreasuryManagementRequestDestinationTreasuryDTO.ChartOfAccountId, treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription,
                                    treasuryManagementRequestDTO.Reference, treasuryTrail, denomination, (int)ModuleNavigationItem.TreasuryManagementRequestTreasuryInventoryTransfer);
                                destinationFiscalCount.Status = (byte)FiscalCountStatus.Posted;
                                fiscalCounts.Add(destinationFiscalCount);

                                // Only one journal is created, and it is linked to the source
                                // fiscal count.
                                Journal journal = JournalFactory.CreateJournal(null, treasuryManagementRequestDTO.PostingPeriodId, treasuryManagementRequestDTO.BranchId, sourceFiscalCount.Id, treasuryManagementRequestDTO.TotalValue,
                                    treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, moduleNavigationItemCode,
                                    (int)ModuleNavigationItem.TreasuryManagementRequestTreasuryInventoryTransfer, null, serviceHeader);

                                // A single double entry moves TotalValue from the source
                                // treasury's account to the destination treasury's account.
                                _journalEntryPostingService.PerformDoubleEntry(journal, tiTreasuryManagementRequestSourceTreasuryDTO.ChartOfAccountId, tiTreasuryManagementRequestDestinationTreasuryDTO.ChartOfAccountId);

                                journals.Add(journal);
                            }
                            break;

                        // Both ends of the trail are tellers, looked up by source id and
                        // destination id.
                        case TreasuryTrailType.CheckOutToTellerPettyCash:

                            TellerDTO pettyCashSourceTellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);
                            TellerDTO pettyCashDestinationTellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                            // Only null teller DTOs are checked; a teller with no account makes
                            // the .Value calls below throw.
                            if (pettyCashSourceTellerDTO != null && pettyCashDestinationTellerDTO != null)
                            {
                                TreasuryTrail treasuryTrail = new TreasuryTrail(treasuryManagementRequestDTO.TreasuryTrailType, treasuryManagementRequestDTO.TreasuryTrailSourceId, treasuryManagementRequestDTO.TreasuryTrailSourceDescription, treasuryManagementRequestDTO.TreasuryTrailDestinationId, treasuryManagementRequestDTO.TreasuryTrailDestinationDescription);

                                Denomination denomination = new Denomination(treasuryManagementRequestDTO.DenominationOneThousandValue, treasuryManagementRequestDTO.DenominationFiveHundredValue,
                                treasuryManagementRequestDTO.DenominationTwoHundredValue, treasuryManagementRequestDTO.DenominationOneHundredValue, treasuryManagementRequestDTO.DenominationFiftyValue,
                                treasuryManagementRequestDTO.DenominationFourtyValue, treasuryManagementRequestDTO.DenominationTwentyValue, treasuryManagementRequestDTO.DenominationTenValue, treasuryManagementRequestDTO.DenominationFiveValue,
                                treasuryManagementRequestDTO.DenominationOneValue, treasuryManagementRequestDTO.DenominationFiftyCentValue);

                                // The count is booked to the destination teller's account under
                                // the TreasuryManagementRequestCheckInCashToTreasury code, which
                                // is also used for the journal below.
                                FiscalCount fiscalCount = FiscalCountFactory.CreateFiscalCount(treasuryManagementRequestDTO.BranchId, treasuryManagementRequestDTO.PostingPeriodId,
                                    pettyCashDestinationTellerDTO.ChartOfAccountId.Value, treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription,
                                    treasuryManagementRequestDTO.Reference, treasuryTrail, denomination, (int)ModuleNavigationItem.TreasuryManagementRequestCheckInCashToTreasury);
                                fiscalCount.Status = (byte)FiscalCountStatus.Posted;
                                fiscalCounts.Add(fiscalCount);

                                Journal journal = JournalFactory.CreateJournal(null, treasuryManagementRequestDTO.PostingPeriodId, treasuryManagementRequestDTO.BranchId, fiscalCount.Id, treasuryManagementRequestDTO.TotalValue,
                                    treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, moduleNavigationItemCode,
                                    (int)ModuleNavigationItem.TreasuryManagementRequestCheckInCashToTreasury, null, serviceHeader);

                                // The double entry runs from the source teller's account to the
                                // destination teller's account.
                                _journalEntryPostingService.PerformDoubleEntry(journal, pettyCashSourceTellerDTO.ChartOfAccountId.Value, pettyCashDestinationTellerDTO.ChartOfAccountId.Value);

                                journals.Add(journal);
                            }
                            break;

                        // All three trail types move cash from a teller (source) to a treasury
                        // (destination) and share the lookups and postings below; they differ only
                        // in transaction code and the variance step.
                        case TreasuryTrailType.CheckInToTreasury:
                        case TreasuryTrailType.CheckOutToTellerClosure:
                        case TreasuryTrailType.CheckOutToTellerVariance:


                            TellerDTO checkOutSourceTellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);
                            TreasuryDTO checkOutDestinationTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                            // Both the teller and the treasury must resolve, or nothing is posted
                            // for this request.
                            if (checkOutSourceTellerDTO != null && checkOutDestinationTreasuryDTO != null)
                            {
                                TreasuryTrail treasuryTrail = new TreasuryTrail(treasuryManagementRequestDTO.TreasuryTrailType, treasuryManagementRequestDTO.TreasuryTrailSourceId, treasuryManagementRequestDTO.TreasuryTrailSourceDescription, treasuryManagementRequestDTO.TreasuryTrailDestinationId, treasuryManagementRequestDTO.TreasuryTrailDestinationDescription);

                                Denomination denomination = new Denomination(treasuryManagementRequestDTO.DenominationOneThousandValue, treasuryManagementRequestDTO.DenominationFiveHundredValue,
                                treasuryManagementRequestDTO.DenominationTwoHundredValue, treasuryManagementRequestDTO.DenominationOneHundredValue, treasuryManagementRequestDTO.DenominationFiftyValue,
                                treasuryManagementRequestDTO.DenominationFourtyValue, treasuryManagementRequestDTO.DenominationTwentyValue, treasuryManagementRequestDTO.DenominationTenValue, treasuryManagementRequestDTO.DenominationFiveValue,
                                treasuryManagementRequestDTO.DenominationOneValue, treasuryManagementRequestDTO.DenominationFiftyCentValue);


                                // The inner switch covers exactly the three outer case labels, so
                                // every path that reaches it replaces this initial value.
                                int transactionCode = 42;

                                switch ((TreasuryTrailType)treasuryManagementRequestDTO.TreasuryTrailType)
                                {
                                    // For example, a CheckOutToTellerClosure trail gets
                                    // TreasuryManagementRequestCheckOutTellerClosure, and that one
                                    // code is shared by the fiscal count, the main journal and any
                                    // variance journal.
                                    case TreasuryTrailType.CheckInToTreasury: transactionCode = (int)ModuleNavigationItem.TreasuryManagementRequestCheckInCashToTreasury; break;
                                    case TreasuryTrailType.CheckOutToTellerClosure: transactionCode = (int)ModuleNavigationItem.TreasuryManagementRequestCheckOutTellerClosure; break;
                                    case TreasuryTrailType.CheckOutToTellerVariance: transactionCode = (int)ModuleNavigationItem.TreasuryManagementRequestCheckOutTellerImbalance; break;
                                }

                                // Although named as the source count, it is booked to the
                                // destination treasury's account.
                                FiscalCount sourceFiscalCount = FiscalCountFactory.CreateFiscalCount(treasuryManagementRequestDTO.BranchId, treasuryManagementRequestDTO.PostingPeriodId,
                                    checkOutDestinationTreasuryDTO.ChartOfAccountId, treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription,
                                    treasuryManagementRequestDTO.Reference, treasuryTrail, denomination, transactionCode);
                                sourceFiscalCount.Status = (byte)FiscalCountStatus.Posted;
                                fiscalCounts.Add(sourceFiscalCount);

                                // The main journal for TotalValue is the parent journal; its id
                                // becomes the parent id of any variance journal created below.
                                Journal journal = JournalFactory.CreateJournal(null, treasuryManagementRequestDTO.PostingPeriodId, treasuryManagementRequestDTO.BranchId, sourceFiscalCount.Id, treasuryManagementRequestDTO.TotalValue,
                                    treasuryManagementRequestDTO.PrimaryDescription, treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, moduleNavigationItemCode,
                                    transactionCode, null, serviceHeader);

                                // The teller's account comes first and the treasury's account
                                // second; a teller with no account throws here.
                                _journalEntryPostingService.PerformDoubleEntry(journal, checkOutSourceTellerDTO.ChartOfAccountId.Value, checkOutDestinationTreasuryDTO.ChartOfAccountId);

                                // The main journal is added before any variance child, so the
                                // callback's scan for a parent journal finds it first.
                                journals.Add(journal);

                                // Only the variance trail type books the variance; closure and
                                // check-in stop after the main journal.
                                if (((TreasuryTrailType)treasuryManagementRequestDTO.TreasuryTrailType).In(TreasuryTrailType.CheckOutToTellerVariance))
                                {
                                    // VarianceKind is cast to VarianceType; any kind other than
                                    // shortage or excess adds no child journal.
                                    VarianceType primaryVarianceType = (VarianceType)treasuryManagementRequestDTO.VarianceKind;

                                    switch (primaryVarianceType)
                                    {
                                        case VarianceType.FinancialShortage:

                                            // If the teller has no shortage account, the shortage
                                            // is skipped and only the main journal is posted.
                                            if (checkOutSourceTellerDTO.ShortageChartOfAccountId != null)
                                            {
                                                // The child journal's parent is the main journal,
                                                // and its amount is the absolute variance, so a
                                                // Variance of -150 or of 150 both post 150. The
                                                // variance kind description is appended to the
                                                // primary description, and the category marks the
                                                // journal as an operational variance child.
                                                Journal financialShortageJournal = JournalFactory.CreateJournal(journal.Id,
                                                    treasuryManagementRequestDTO.PostingPeriodId, treasuryManagementRequestDTO.BranchId, sourceFiscalCount.Id, Math.Abs(treasuryManagementRequestDTO.Variance),
                                                    treasuryManagementRequestDTO.PrimaryDescription + " - " + treasuryManagementRequestDTO.VarianceKindDescription,
                                                    treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, moduleNavigationItemCode,
                                                    transactionCode, null, serviceHeader, category: (int)JournalEntrySource.OperationalVarianceJournalAsChild);

                                                // The teller's account comes first and the shortage
                                                // account second; the variance kind description is
                                                // passed as the extra narration argument.
                                                _journalEntryPostingService.PerformDoubleEntry(financialShortageJournal, checkOutSourceTellerDTO.ChartOfAccountId.Value,
                                                    checkOutSourceTellerDTO.ShortageChartOfAccountId.Value, null, null, treasuryManagementRequestDTO.VarianceKindDescription);

                                                // Child journals have a ParentId, so the callback
                                                // never reports them as the integrity hash source.
                                                journals.Add(financialShortageJournal);
                                            }
                                            break;

                                        case VarianceType.FinancialExcess:

                                            // If the teller has no excess account, the excess is
                                            // not booked, as with the shortage case.
                                            if (checkOutSourceTellerDTO.ExcessChartOfAccountId != null)
                                            {
                                                // Built like the shortage child: same parent,
                                                // absolute variance amount, suffixed description and
                                                // child category.
                                                Journal financialExcessJournal = JournalFactory.CreateJournal(journal.Id,
                                                    treasuryManagementRequestDTO.PostingPeriodId, treasuryManagementRequestDTO.BranchId, sourceFiscalCount.Id, Math.Abs(treasuryManagementRequestDTO.Variance),
                                                    treasuryManagementRequestDTO.PrimaryDescription + " - " + treasuryManagementRequestDTO.VarianceKindDescription,
                                                    treasuryManagementRequestDTO.SecondaryDescription, treasuryManagementRequestDTO.Reference, moduleNavigationItemCode,
                                                    transactionCode, null, serviceHeader, category: (int)JournalEntrySource.OperationalVarianceJournalAsChild);

                                                // The order is reversed from the shortage case: the
                                                // excess account comes first and the teller's
                                                // account second, so the two variance kinds move
                                                // value in opposite directions.
                                                _journalEntryPostingService.PerformDoubleEntry(financialExcessJournal, checkOutSourceTellerDTO.ExcessChartOfAccountId.Value,
                                                    checkOutSourceTellerDTO.ChartOfAccountId.Value, null, null, treasuryManagementRequestDTO.VarianceKindDescription);

                                                // As with the shortage journal, this child has a
                                                // ParentId and is skipped when the callback looks
                                                // for the parent journal.
                                                journals.Add(financialExcessJournal);
                                            }
                                            break;
                                    }

                                }//End If

                            }//End If
                            // Variance journals are added before this break, so every journal for
                            // the request reaches the BulkSave call together.
                            break;
                    }

                    //Save Everything in a single Transaction
                    _journalEntryPostingService.BulkSave(serviceHeader,
                        (cb) =>
                        {
                            // When BulkSave reports no rows, the callback does nothing: the
                            // request stays Approved and the method returns null, so the request
                            // can be posted again later.
                            if (cb.RowCount > 0)
                            {
                                // Picks the first journal without a ParentId; in each case the
                                // parent journal is added before any children, so it is the main
                                // journal of the posting.
                                foreach (Journal journalItem in journals)
                                {
                                    if (!journalItem.ParentId.HasValue) //That is, Parent Journal
                                    {
                                        // The returned MediaDTO pairs the parent journal's id as
                                        // SKU with its IntegrityHash as read at callback time; the
                                        // loop stops at the first match.
                                        integrityHash = new MediaDTO() { SKU = journalItem.Id, IntegrityHash = journalItem.IntegrityHash };
                                        break;
                                    }
                                }

                                // A fresh scope is opened inside the callback, so the status
                                // change is saved separately from the entities BulkSave has
                                // written.
                                using (IDbContextScope dbContextScope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                                {
                                    // The closure uses the reloaded DTO from the start of the
                                    // method; re-reading the entity here avoids saving a status
                                    // over a stale instance.
                                    TreasuryManagementRequest treasuryManagementRequest = _treasuryManagementRequestRepository.Get(treasuryManagementRequestDTO.Id, serviceHeader);

                                    if (treasuryManagementRequest != null)
                                    {
                                        // Setting Posted makes the Approved check at the top fail
                                        // on later calls, which blocks a second posting.
                                        treasuryManagementRequest.Status = (byte)TreasuryManagementRequestStatus.Posted;
                                        treasuryManagementRequest.PostedBy = serviceHeader.ApplicationUserName;
                                        treasuryManagementRequest.PostedDate = DateTime.Now;

                                        // Only the status, PostedBy and PostedDate changes are
                                        // saved here.
                                        dbContextScope.SaveChanges(serviceHeader);
                                    }

                                }

                            }
                        },
                        journals, null, null, null, null, null, fiscalCounts);
                }

            }//End If

            // This is null when the request was missing or not Approved, when BulkSave reported no
            // rows, or when the callback found no parent journal.
            return integrityHash;
        }

        /// <summary>
        /// Finds a specific range of TreasuryManagementRequest by pageIndex, pageSize, text and status  from TreasuryManagementRequest entity
        /// </summary>
        /// <param name="startDate">Start Date</param
        /// <param name="endDate">End Date</param>
        /// <param name="status">Status</param>
        /// <param name="text">Text</param>
        /// <param name="pageIndex">PageIndex</param>
        /// <param name="pageSize">PageSize</param>
        /// <param name="serviceHeader">ServiceHeader</param>
        /// <returns>A range of TreasuryManagementRequest by pageIndex, pageSize, text and status</returns>
        public PageCollectionInfo<TreasuryManagementRequestDTO> FindTreasuryManagementRequests(DateTime startDate, DateTime endDate, int status, string text, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // The read-only scope covers the query and the projection; it joins a caller's ambient
            // scope if one exists.
            using (IDbContextReadOnlyScope dbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                // Date range, status and text filtering are all done by the specification; this
                // method passes them through unchanged.
                ISpecification<TreasuryManagementRequest> TreasuryManagementRequestByDateRangeSpecification = TreasuryManagementRequestSpecifications.TreasuryManagementRequestWithDateRange(startDate, endDate, status, text);

                // "SequentialId" is passed as the includes list to the paged query, as in the
                // other two paged finders.
                List<string> includes = new List<string>() { "SequentialId" };

                // The repository applies pageIndex and pageSize; this method does no paging of its
                // own.
                PageCollectionInfo<TreasuryManagementRequest> treasuryManagementRequests = _treasuryManagementRequestRepository.AllMatchingPaged(TreasuryManagementRequestByDateRangeSpecification,
                    pageIndex, pageSize, includes, true, serviceHeader);

                // A null repository result is passed on as null, not turned into an empty page.
                if (treasuryManagementRequests != null)
                {
                    // Only the current page is projected, and ItemsCount is copied as the
                    // repository reports it. With a page size of 10 and 35 matches, for example,
                    // the page holds at most 10 DTOs while ItemsCount keeps whatever total the
                    // repository gave.
                    List<TreasuryManagementRequestDTO> treasuryManagementRequestDTOs = treasuryManagementRequests.PageCollection.ProjectedAsCollection<TreasuryManagementRequestDTO>();
                    int totalItemsCount = treasuryManagementRequests.ItemsCount;

                    // A new page object is built so that callers receive DTOs, not entities.
                    PageCollectionInfo<TreasuryManagementRequestDTO> treasuryManagementRequestDTOPageCollectionInfo = new PageCollectionInfo<TreasuryManagementRequestDTO>
                    {
                        PageCollection = treasuryManagementRequestDTOs,
                        ItemsCount = totalItemsCount
                    };

                    // Returned from inside the using block, so the scope is disposed after the
                    // projection has finished.
                    return treasuryManagementRequestDTOPageCollectionInfo;
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// Finds a specific range of TreasuryManagementRequest by treasuryTrailSourceId, pageIndex, pageSize, text and status  from TreasuryManagementRequest entity
        /// </summary>
        /// <param name="treasuryTrailSourcedId">TreasuryTrail Sourced Id</param>
        /// <param name="startDate">Start Date</param
        /// <param name="endDate">End Date</param>
        /// <param name="status">Status</param>
        /// <param name="text">Text</param>
        /// <param name="pageIndex">PageIndex</param>
        /// <param name="pageSize">PageSize</param>
        /// <param name="serviceHeader">ServiceHeader</param>
        /// <returns>A range of TreasuryManagementRequest by treasuryTrailSourceId, pageIndex, pageSize, text and status</returns>
        public PageCollectionInfo<TreasuryManagementRequestDTO> FindTreasuryManagementRequestsByTreasuryTrailSourceId(Guid treasuryTrailSourcedId, DateTime startDate, DateTime endDate, int status, string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Same flow as the unfiltered finder, but the specification also limits results to one
            // trail source id.
            using (IDbContextReadOnlyScope dbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                // The source id, date range, status and text are all combined in this single
                // specification.
                ISpecification<TreasuryManagementRequest> treasuryMangementRequestByTreasuryTrailSourecdIdSpecification = TreasuryManagementRequestSpecifications.TreasuryManagementRequestWithTreasuryTrailSourcedIdAndDateRange(treasuryTrailSourcedId, startDate, endDate, status, text);

                List<string> includes = new List<string>() { "SequentialId" };

                // Same includes list and paging arguments as the other finders, so all three paged
                // finders sort and page alike.
                PageCollectionInfo<TreasuryManagementRequest> treasuryManagementRequests = _treasuryManagementRequestRepository.AllMatchingPaged(treasuryMangementRequestByTreasuryTrailSourecdIdSpecification,
                    pageIndex, pageSize, includes, true, serviceHeader);

                // A null result again yields null instead of an empty page.
                if (treasuryManagementRequests != null)
                {
                    // Only the current page is converted to DTOs; ItemsCount comes from the
                    // repository unchanged.
                    List<TreasuryManagementRequestDTO> treasuryManagementRequestDTOs = treasuryManagementRequests.PageCollection.ProjectedAsCollection<TreasuryManagementRequestDTO>();
                    int totalItemsCount = treasuryManagementRequests.ItemsCount;

                    PageCollectionInfo<TreasuryManagementRequestDTO> treasuryManagementRequestDTOPageCollectionInfo = new PageCollectionInfo<TreasuryManagementRequestDTO>
                    {
                        PageCollection = treasuryManagementRequestDTOs,
                        ItemsCount = totalItemsCount
                    };

                    // The returned page holds DTOs, so no tracked entity leaves the read-only
                    // scope.
                    return treasuryManagementRequestDTOPageCollectionInfo;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Finds a specific range of TreasuryManagementRequest by treasuryTrailDestinationId, pageIndex, pageSize, text and status  from TreasuryManagementRequest entity
        /// </summary>
        /// <param name="treasuryTrailDestinationId">TreasuryTrail Destination Id</param>
        /// <param name="startDate">Start Date</param
        /// <param name="endDate">End Date</param>
        /// <param name="status">Status</param>
        /// <param name="text">Text</param>
        /// <param name="pageIndex">PageIndex</param>
        /// <param name="pageSize">PageSize</param>
        /// <param name="serviceHeader">ServiceHeader</param>
        /// <returns>A range of TreasuryManagementRequest by treasuryTrailDestinationId, pageIndex, pageSize, text and status</returns>
        public PageCollectionInfo<TreasuryManagementRequestDTO> FindTreasuryManagementRequestsByTreasuryTrailDestinationId(Guid treasuryTrailDestinationId, DateTime startDate, DateTime endDate, int status, string text,
            int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            // Same flow as the source-id finder, filtered instead by trail destination id.
            using (IDbContextReadOnlyScope dbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                // Despite the variable's name, the destination-id specification is the one built
                // here.
                ISpecification<TreasuryManagementRequest> treasuryMangementRequestByTreasuryTrailSourecdIdSpecification = TreasuryManagementRequestSpecifications.TreasuryManagementRequestWithTreasuryTrailDestinationIdAndDateRange(treasuryTrailDestinationId, startDate, endDate, status,
                    text);

                List<string> includes = new List<string>() { "SequentialId" };

                // Same includes list and paging arguments as the other two finders.
                PageCollectionInfo<TreasuryManagementRequest> treasuryManagementRequests = _treasuryManagementRequestRepository.AllMatchingPaged(treasuryMangementRequestByTreasuryTrailSourecdIdSpecification,
                    pageIndex, pageSize, includes, true, serviceHeader);

                // A null result yields null, matching the other paged finders.
                if (treasuryManagementRequests != null)
                {
                    // The projection and the copied ItemsCount work exactly as in the other paged
                    // finders.
                    List<TreasuryManagementRequestDTO> treasuryManagementRequestDTOs = treasuryManagementRequests.PageCollection.ProjectedAsCollection<TreasuryManagementRequestDTO>();
                    int totalItemsCount = treasuryManagementRequests.ItemsCount;

                    PageCollectionInfo<TreasuryManagementRequestDTO> treasuryManagementRequestDTOPageCollectionInfo = new PageCollectionInfo<TreasuryManagementRequestDTO>
                    {
                        PageCollection = treasuryManagementRequestDTOs,
                        ItemsCount = totalItemsCount
                    };

                    // Returned from inside the using block, so the scope is disposed after the
                    // projection has finished.
                    return treasuryManagementRequestDTOPageCollectionInfo;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Finds a specific TreasuryManagementRequest using treasuryManagementRequestId
        /// </summary>
        /// <param name="treasuryManagementRequestId">Id to find</param>
        /// <param name="serviceHeader">ServiceHeader</param>
        /// <returns>A TreasuryManagementRequest otherwise null</returns>
        public TreasuryManagementRequestDTO FindTreasuryManagementRequest(Guid treasuryManagementRequestId, ServiceHeader serviceHeader)
        {
            // Guid.Empty returns null without opening a scope or querying the repository; posting
            // and the general ledger lookup rely on this through their own calls.
            if (treasuryManagementRequestId != Guid.Empty)
            {
                // A read-only scope is enough, since the entity is only projected.
                using (IDbContextReadOnlyScope dbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    // The entity is fetched by id and projected before the scope closes.
                    TreasuryManagementRequest treasuryManagementRequest = _treasuryManagementRequestRepository.Get(treasuryManagementRequestId, serviceHeader);

                    if (treasuryManagementRequest != null)
                    {
                        // The projected DTO carries the stored status and trail fields that
                        // posting and the general ledger lookup branch on.
                        return treasuryManagementRequest.ProjectedAs<TreasuryManagementRequestDTO>();
                    }
                    else
                    {
                        // An id that matches no stored request gives null, so callers cannot tell
                        // it apart from an empty id.
                        return null;
                    }
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Finds a TreasuryManagementRequest GeneralLedgerAccount
        /// </summary>
        /// <param name="treasuryManagementRequestId">Id of TreasuryManagementRequest</param>
        /// <param name="treasuryTrailCategory">TreasuryTrailCategory Enum</param>
        /// <param name="serviceHeader">ServiceHeader</param>
        /// <returns>GeneralLedgerAccount</returns>
        public GeneralLedgerAccount FindTreasuryManagementRequestGeneralLedgerAccount(Guid treasuryManagementRequestId, int treasuryTrailCategory, ServiceHeader serviceHeader)
        {
            // Stays null for a missing request, an unhandled trail type, a failed lookup or an
            // undefined category.
            GeneralLedgerAccount treasuryManagementRequestGeneralLedgerAccount = null;

            // Reuses the single-request finder, so an empty or unknown id returns null here too.
            TreasuryManagementRequestDTO treasuryManagementRequestDTO = FindTreasuryManagementRequest(treasuryManagementRequestId, serviceHeader);

            if (treasuryManagementRequestDTO != null)
            {
                // The cases below pair sources and destinations exactly as
                // PostTreasuryManagementRequest does, so the account returned matches the side the
                // posting debits or credits.
                TreasuryTrailType treasuryTrailType = (TreasuryTrailType)treasuryManagementRequestDTO.TreasuryTrailType;

                // Each case resolves both ends first, then uses the category to choose which chart
                // of account id is looked up; one lookup is made through the chart of account
                // service.
                switch (treasuryTrailType)
                {
                    // A bank linkage is the source and a treasury is the destination, matching the
                    // substitution deposit posting.
                    case TreasuryTrailType.SubstitutionOfCSBranch:

                        BankLinkageDTO sourceBankLinkageDTO = _bankLinkageAppService.FindBankLinkage(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);

                        TreasuryDTO destinationTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                        // Both ends must resolve, even though only one of them will be looked up.
                        if (sourceBankLinkageDTO != null && destinationTreasuryDTO != null)
                        {
                            // The integer category is cast without validation; any value that is
                            // neither Source nor Destination matches no case and leaves the result
                            // null.
                            switch ((TreasuryTrailCategory)treasuryTrailCategory)
                            {
                                case TreasuryTrailCategory.Source:

                                    // Source gives the bank linkage's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(sourceBankLinkageDTO.ChartOfAccountId, serviceHeader);

                                    break;

                                case TreasuryTrailCategory.Destination:

                                    // Destination gives the treasury's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(destinationTreasuryDTO.ChartOfAccountId, serviceHeader);

                                    break;
                            }

                        }
                        break;

                    // Reverse pairing: a treasury is the source and a bank linkage is the
                    // destination.
                    case TreasuryTrailType.WithdrawalForSubstitutionOfCSBranch:

                        TreasuryDTO sourceTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);

                        BankLinkageDTO destinationBankLinkageDTO = _bankLinkageAppService.FindBankLinkage(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                        // Both ends are required before the category is considered.
                        if (sourceTreasuryDTO != null && destinationBankLinkageDTO != null)
                        {
                            switch ((TreasuryTrailCategory)treasuryTrailCategory)
                            {
                                case TreasuryTrailCategory.Source:

                                    // Source gives the treasury's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(sourceTreasuryDTO.ChartOfAccountId, serviceHeader);

                                    break;

                                case TreasuryTrailCategory.Destination:

                                    // Destination gives the bank linkage's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(destinationBankLinkageDTO.ChartOfAccountId, serviceHeader);

                                    break;
                            }

                        }
                        break;

                    // A treasury is the source and a teller is the destination.
                    case TreasuryTrailType.CheckOutToTeller:

                        TreasuryDTO coSourceTeasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);

                        TellerDTO coDestinationTellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                        // Here the teller's nullable account is checked with HasValue, so a teller
                        // without an account returns null instead of throwing.
                        if (coSourceTeasuryDTO != null && coDestinationTellerDTO != null && coDestinationTellerDTO.ChartOfAccountId.HasValue)
                        {
                            switch ((TreasuryTrailCategory)treasuryTrailCategory)
                            {
                                case TreasuryTrailCategory.Source:

                                    // Source gives the treasury's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(coSourceTeasuryDTO.ChartOfAccountId, serviceHeader);

                                    break;

                                case TreasuryTrailCategory.Destination:

                                    // Safe to read .Value, because HasValue was checked in the
                                    // condition above.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(coDestinationTellerDTO.ChartOfAccountId.Value, serviceHeader);

                                    break;
                            }

                        }
                        break;

                    // The three teller-to-treasury trail types share one lookup, as they do in
                    // posting.
                    case TreasuryTrailType.CheckInToTreasury:
                    case TreasuryTrailType.CheckOutToTellerClosure:
                    case TreasuryTrailType.CheckOutToTellerVariance:

                        TellerDTO ctSourceTellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);

                        TreasuryDTO ctDestinationTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                        // The source teller must have an account even when the Destination
                        // category is requested.
                        if (ctSourceTellerDTO != null && ctSourceTellerDTO.ChartOfAccountId.HasValue && ctDestinationTreasuryDTO != null)
                        {
                            switch ((TreasuryTrailCategory)treasuryTrailCategory)
                            {
                                case TreasuryTrailCategory.Source:

                                    // Source gives the teller's account, read with .Value after
                                    // the HasValue check.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(ctSourceTellerDTO.ChartOfAccountId.Value, serviceHeader);

                                    break;

                                case TreasuryTrailCategory.Destination:

                                    // Destination gives the treasury's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(ctDestinationTreasuryDTO.ChartOfAccountId, serviceHeader);

                                    break;
                            }

                        }
                        break;

                    // Both ends of an inventory transfer are treasuries.
                    case TreasuryTrailType.TreasuryInventoryTransfer:

                        TreasuryDTO tiTreasuryManagementRequestSourceTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);

                        TreasuryDTO tiTreasuryManagementRequestDestinationTreasuryDTO = _treasuryAppService.FindTreasury(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                        // Both treasuries must resolve before either account is returned.
                        if (tiTreasuryManagementRequestSourceTreasuryDTO != null && tiTreasuryManagementRequestDestinationTreasuryDTO != null)
                        {
                            switch ((TreasuryTrailCategory)treasuryTrailCategory)
                            {
                                case TreasuryTrailCategory.Source:

                                    // Source gives the source treasury's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(tiTreasuryManagementRequestSourceTreasuryDTO.ChartOfAccountId, serviceHeader);

                                    break;

                                case TreasuryTrailCategory.Destination:

                                    // Destination gives the destination treasury's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(tiTreasuryManagementRequestDestinationTreasuryDTO.ChartOfAccountId, serviceHeader);

                                    break;
                            }

                        }
                        break;


                    // Both ends of a petty cash checkout are tellers.
                    case TreasuryTrailType.CheckOutToTellerPettyCash:

                        TellerDTO ctpcSourceTellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailSourceId, serviceHeader);

                        TellerDTO ctpcDestinationTellerDTO = _tellerAppService.FindTeller(treasuryManagementRequestDTO.TreasuryTrailDestinationId, serviceHeader);

                        // Both tellers must exist and have accounts, whichever category is
                        // requested; if either lacks an account, the result is null.
                        if (ctpcSourceTellerDTO != null && ctpcSourceTellerDTO.ChartOfAccountId.HasValue && ctpcDestinationTellerDTO != null && ctpcDestinationTellerDTO.ChartOfAccountId.HasValue)
                        {
                            switch ((TreasuryTrailCategory)treasuryTrailCategory)
                            {
                                case TreasuryTrailCategory.Source:

                                    // Source gives the source teller's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(ctpcSourceTellerDTO.ChartOfAccountId.Value, serviceHeader);

                                    break;

                                case TreasuryTrailCategory.Destination:

                                    // Destination gives the destination teller's account.
                                    treasuryManagementRequestGeneralLedgerAccount = _chartOfAccountAppService.FindGeneralLedgerAccount(ctpcDestinationTellerDTO.ChartOfAccountId.Value, serviceHeader);

                                    break;
                            }
                        }
                        break;
                }
            }

            // Returns the account found by the matching case, or null when any lookup or guard
            // failed.
            return treasuryManagementRequestGeneralLedgerAccount;
        }
        #endregion
    }
}
