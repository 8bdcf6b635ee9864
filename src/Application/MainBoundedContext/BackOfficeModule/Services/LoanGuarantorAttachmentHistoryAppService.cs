/*
 * Moves a defaulting customer's outstanding loan balances onto guarantors and later reverses those
 * moves, with lookups over the stored records. For each qualifying loan account,
 * AttachLoanGuarantors picks approved guarantors and sets each one's principal and interest share.
 * The private helper then opens a new loan case and loan account for every guarantor and builds
 * the journals, history rows and standing orders. Journals are bulk-saved first, and only when
 * rows are written does the callback store the histories and entries, add the standing orders and
 * raise alerts. RelieveLoanGuarantors flips Attached entries to Relieved, posts journals between
 * the two accounts, unlocks standing orders and calls AttachLoanCaseGuarantors for the source loan
 * cases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.RegistryModule.Services;
using Application.MainBoundedContext.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.RegistryModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAttachmentHistoryEntryAgg;
using Domain.Seedwork;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// Collaborating services are injected and kept for the life of the instance. Every public
    /// write method shares its posting period, journal list and bulk-save pattern with the private
    /// helper.
    /// </summary>
    public class LoanGuarantorAttachmentHistoryAppService : ILoanGuarantorAttachmentHistoryAppService
    {
        #region Attributes

        /// <summary>
        /// Creates the scopes that wrap repository work: read-only scopes for the Find methods, and
        /// writable scopes whose SaveChanges result the write methods test.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanGuarantorAttachmentHistory> _loanGuarantorAttachmentHistoryRepository;
        private readonly IRepository<LoanGuarantorAttachmentHistoryEntry> _loanGuarantorAttachmentHistoryEntryRepository;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly ILoanProductAppService _loanProductAppService;
        private readonly ICustomerAppService _customerAppService;
        /// <summary>
        /// Builds double entries on the journals and bulk-saves them; its BulkSave callback is
        /// where all post-posting work in this class runs.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        private readonly ILoanCaseAppService _loanCaseAppService;
        private readonly ILoanGuarantorAppService _loanGuarantorAppService;
        private readonly IStandingOrderAppService _standingOrderAppService;
        private readonly IFinancialsService _financialsService;
        /// <summary>
        /// Raises the account alerts for attached and relieved guarantor entries once journals have
        /// been saved.
        /// </summary>
        private readonly IBrokerService _brokerService;

        #endregion

        /// <summary>
        /// Each of the thirteen dependencies is checked, and an ArgumentNullException naming the
        /// parameter is thrown before any field is assigned.
        /// </summary>
        public LoanGuarantorAttachmentHistoryAppService(
            IDbContextScopeFactory dbContextScopeFactory,
            IRepository<LoanGuarantorAttachmentHistory> loanGuarantorAttachmentHistoryRepository,
            IRepository<LoanGuarantorAttachmentHistoryEntry> loanGuarantorAttachmentHistoryEntryRepository
            ,ICustomerAccountAppService customerAccountAppService
            ,ILoanProductAppService loanProductAppService
            ,ICustomerAppService customerAppService
            ,IJournalEntryPostingService journalEntryPostingService
            ,IPostingPeriodAppService postingPeriodAppService
            ,ILoanCaseAppService loanCaseAppService
            ,ILoanGuarantorAppService loanGuarantorAppService
            ,IStandingOrderAppService standingOrderAppService
            ,IFinancialsService financialsService
            ,IBrokerService brokerService)
        {
            if (dbContextScopeFactory == null) throw new ArgumentNullException("dbContextScopeFactory");
            if (customerAccountAppService == null) throw new ArgumentNullException("customerAccountAppService");
            if (loanProductAppService == null) throw new ArgumentNullException("loanProductAppService");
            if (loanGuarantorAttachmentHistoryRepository == null)
                throw new ArgumentNullException("loanGuarantorAttachmentHistoryRepository");
            if (loanGuarantorAttachmentHistoryEntryRepository == null)
                throw new ArgumentNullException("loanGuarantorAttachmentHistoryEntryRepository");
            if (customerAppService == null) throw new ArgumentNullException("customerAppService");
            if (journalEntryPostingService == null) throw new ArgumentNullException("journalEntryPostingService");
            if (postingPeriodAppService == null) throw new ArgumentNullException("postingPeriodAppService");
            if (loanCaseAppService == null) throw new ArgumentNullException("loanCaseAppService");
            if (loanGuarantorAppService == null) throw new ArgumentNullException("loanGuarantorAppService");
            if (standingOrderAppService == null) throw new ArgumentNullException("standingOrderAppService");
            if (financialsService == null) throw new ArgumentNullException("financialsService");
            if (brokerService == null) throw new ArgumentNullException("brokerService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _loanGuarantorAttachmentHistoryRepository = loanGuarantorAttachmentHistoryRepository;
            _loanGuarantorAttachmentHistoryEntryRepository = loanGuarantorAttachmentHistoryEntryRepository;
            _customerAccountAppService = customerAccountAppService;
            _loanProductAppService = loanProductAppService;
            _customerAppService = customerAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _postingPeriodAppService = postingPeriodAppService;
            _loanCaseAppService = loanCaseAppService;
            _loanGuarantorAppService = loanGuarantorAppService;
            _standingOrderAppService = standingOrderAppService;
            _financialsService = financialsService;
            _brokerService = brokerService;
        }

        #region ILoanGuarantorAttachmentHistoryAppService

        /// <summary>
        /// Returns false at once if the customer is null, there are no loan accounts, there are no
        /// membership statuses, or there is no current posting period. Otherwise result ends as
        /// whatever the BulkSave callback sets. It can stay false even after loan cases and
        /// accounts have been created for guarantors, because those are added inside the loop
        /// before the journals are saved.
        /// </summary>
        public bool AttachLoanGuarantors(CustomerDTO customerDTO, LoanProductDTO loanProductDTO, List<CustomerAccountDTO> customerLoanAccountDTOs, 
            List<EnumBindingWrapper> customerMembershipStatuses, List<LoanGuarantorDTO> manualAllocationLoanGuarantorDTOs, int guarantorAttachmentMode, 
            int standingOrderTrigger, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            bool result = false;

            if (customerDTO != null && customerLoanAccountDTOs != null && customerLoanAccountDTOs.Any() && customerMembershipStatuses != null && customerMembershipStatuses.Any())
            {
                // Each Value string is parsed by enum name into CustomerMembershipStatus and
                // stored as an int; an unknown name makes Enum.Parse throw. Only guarantors whose
                // membership status is in this set are eligible.
                var parsedCustomerMembershipStatuses = customerMembershipStatuses.Select(x => (int) Enum.Parse(typeof(CustomerMembershipStatus), x.Value)).ExtendedToArray();

                // Every journal in this call, including those built in the helper, is posted to
                // this one cached posting period.
                var currentPostingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                if (currentPostingPeriodDTO != null && parsedCustomerMembershipStatuses != null)
                {
                    // Fills in product descriptions and balances on the caller's DTOs in place.
                    // The loop below reads BookBalance, PrincipalBalance and InterestBalance from
                    // them, so these two calls must come first.
                    _customerAccountAppService.FetchCustomerAccountsProductDescription(customerLoanAccountDTOs, serviceHeader, true);
                    _customerAccountAppService.FetchCustomerAccountBalances(customerLoanAccountDTOs, serviceHeader);

                    var journals = new List<Journal>();
                    var loanGuarantorAttachmentHistories = new List<LoanGuarantorAttachmentHistory>();
                    var loanGuarantorAttachmentHistoryEntries = new List<LoanGuarantorAttachmentHistoryEntry>();
                    var standingOrderDTOs = new List<StandingOrderDTO>();
                    foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                    {
                        // Only accounts owned by this customer that carry debt qualify: loan
                        // balances are stored negative, so BookBalance -5,000 gives 5,000 > 0 and
                        // passes, while 0 or a credit balance is skipped. The loan case id must
                        // also be present and non-empty.
                        if (customerLoanAccountDTO.CustomerId == customerDTO.Id &&
                            customerLoanAccountDTO.BookBalance*-1 > decimal.Zero &&
                            customerLoanAccountDTO.LoanCaseId != null &&
                            customerLoanAccountDTO.LoanCaseId.HasValue &&
                            customerLoanAccountDTO.LoanCaseId.Value != Guid.Empty)
                        {

                            // Stays null when the mode is Manual but the manual list is null or
                            // empty, or when the mode is none of the three handled values. Such
                            // accounts are skipped.
                            List<LoanGuarantorDTO> targetLoanGuarantorDTOs = null;
                            // In Manual mode, the caller's guarantor DTOs are matched to this
                            // account by loan case id and keep the PrincipalAttached and
                            // InterestAttached values they already carry.
                            if (((GuarantorAttachmentMode) guarantorAttachmentMode).In(GuarantorAttachmentMode.Manual) && manualAllocationLoanGuarantorDTOs != null && manualAllocationLoanGuarantorDTOs.Any())
                            {
                                targetLoanGuarantorDTOs = manualAllocationLoanGuarantorDTOs.Where(x => x.LoanCaseId == customerLoanAccountDTO.LoanCaseId).ExtendedToList();
                            } else  if (((GuarantorAttachmentMode) guarantorAttachmentMode).In(GuarantorAttachmentMode.Equal, GuarantorAttachmentMode.Proportional))
                            {
                                // Equal and Proportional modes load the guarantors recorded for
                                // this loanee, product and loan case. The shares are computed
                                // below.
                                targetLoanGuarantorDTOs = _loanGuarantorAppService.FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(customerLoanAccountDTO.CustomerId, customerLoanAccountDTO.CustomerAccountTypeTargetProductId, customerLoanAccountDTO.LoanCaseId.Value, default(int), true, serviceHeader);
                            }

                            if (targetLoanGuarantorDTOs != null && targetLoanGuarantorDTOs.Any())
                            {
                                // A deferred Where: the assignments below and the helper's loop
                                // both run over the guarantors this filter yields, namely approved
                                // requests whose membership status is in the parsed set.
                                var preliminaryLoanGuarantorDTOs = targetLoanGuarantorDTOs.Where(x => ((LoanCaseGuarantorRequestStatus) x.Status).In(LoanCaseGuarantorRequestStatus.Approved) && x.CustomerMembershipStatus.In(parsedCustomerMembershipStatuses));
                                if (preliminaryLoanGuarantorDTOs != null && preliminaryLoanGuarantorDTOs.Any())
                                {
                                    switch ((GuarantorAttachmentMode) guarantorAttachmentMode)
                                    {
                                        case GuarantorAttachmentMode.Proportional:
                                            // The divisor is the sum over the accepted guarantors,
                                            // so their shares cover the whole balance. The test on
                                            // the next line stops the division when that sum is
                                            // zero or negative.
                                            decimal totalGuaranteeAmount = preliminaryLoanGuarantorDTOs.Sum(x => x.AmountGuaranteed);
                                            if (totalGuaranteeAmount*-1 < decimal.Zero)
                                            {
                                                foreach (var acceptedLoanGuarantorDTO in preliminaryLoanGuarantorDTOs)
                                                {
                                                    // Example: guarantees of 30,000 and 10,000 give a
                                                    // total of 40,000 and shares of 0.75 and 0.25. A
                                                    // principal balance of -8,000 then attaches 6,000
                                                    // and 2,000. A balance that is not negative attaches
                                                    // zero.
                                                    var proRata = acceptedLoanGuarantorDTO.AmountGuaranteed/totalGuaranteeAmount;
                                                    acceptedLoanGuarantorDTO.PrincipalAttached = (customerLoanAccountDTO.PrincipalBalance*-1 > decimal.Zero ? proRata*customerLoanAccountDTO.PrincipalBalance*-1 : decimal.Zero);
                                                    acceptedLoanGuarantorDTO.InterestAttached = (customerLoanAccountDTO.InterestBalance*-1 > decimal.Zero ? proRata*customerLoanAccountDTO.InterestBalance*-1 : decimal.Zero);
                                                }
                                            }
                                            break;
                                        case GuarantorAttachmentMode.Equal:
                                            // Any() above ensures Count() is at least one, so the
                                            // division is defined. Example: a principal balance of
                                            // -9,000 with three guarantors gives 3,000 each.
                                            // Decimal division is not rounded here, so 10,000 / 3
                                            // leaves a repeating fraction.
                                            decimal equalPrincipalShare = (customerLoanAccountDTO.PrincipalBalance*-1 > decimal.Zero ? customerLoanAccountDTO.PrincipalBalance*-1 : decimal.Zero)/preliminaryLoanGuarantorDTOs.Count();
                                            decimal equalInterestShare = (customerLoanAccountDTO.InterestBalance*-1 > decimal.Zero ? customerLoanAccountDTO.InterestBalance*-1 : decimal.Zero)/preliminaryLoanGuarantorDTOs.Count();
                                            foreach (var acceptedLoanGuarantorDTO in preliminaryLoanGuarantorDTOs)
                                            {
                                                acceptedLoanGuarantorDTO.PrincipalAttached = equalPrincipalShare;
                                                acceptedLoanGuarantorDTO.InterestAttached = equalInterestShare;
                                            }
                                            break;
                                        // Manual shares are taken as supplied by the caller and
                                        // are not checked against the balances.
                                        case GuarantorAttachmentMode.Manual:
                                            break;
                                    }
                                    // Appends into the shared lists rather than saving, so every
                                    // account's journals, histories, entries and standing orders
                                    // go out together in the single BulkSave below.
                                    AttachLoanGuarantors(customerLoanAccountDTO, currentPostingPeriodDTO, loanProductDTO, preliminaryLoanGuarantorDTOs, journals, loanGuarantorAttachmentHistories, loanGuarantorAttachmentHistoryEntries, standingOrderDTOs, standingOrderTrigger, moduleNavigationItemCode, serviceHeader);
                                }
                            }
                        }
                    }

                    // Work that depends on the journals runs only inside this callback and only
                    // when rows were written. With no journals, or a zero row count, nothing below
                    // is stored and result remains false.
                    _journalEntryPostingService.BulkSave(serviceHeader, cb =>
                    {
                        result = cb.RowCount > 0;
                        if (result)
                        {
                            // The defaulting customer is set to FullyActive, whatever the previous
                            // status was, once at least one journal row is written.
                            customerDTO.MembershipStatus = (byte) CustomerMembershipStatus.FullyActive;
                            _customerAppService.UpdateMembeshipStatus(customerDTO, serviceHeader);

                            // Histories are added before entries in one scope, and a single
                            // SaveChanges writes both. Result is replaced by that save's outcome,
                            // so any non-negative count, zero included, counts as success.
                            using (IDbContextScope scope = _dbContextScopeFactory.Create())
                            {
                                foreach (var loanGuarantorAttachmentHistory in loanGuarantorAttachmentHistories)
                                {
                                    _loanGuarantorAttachmentHistoryRepository.Add(loanGuarantorAttachmentHistory, serviceHeader);
                                }

                                foreach (var loanGuarantorAttachmentHistoryEntry in loanGuarantorAttachmentHistoryEntries)
                                {
                                    _loanGuarantorAttachmentHistoryEntryRepository.Add(loanGuarantorAttachmentHistoryEntry, serviceHeader);
                                }
                                result = scope.SaveChanges(serviceHeader) >= 0;
                            }

                            // Standing orders are added only after the histories and entries have
                            // been saved. Each one targets a new guarantor loan account created in
                            // the helper.
                            foreach (var standingOrderDTO in standingOrderDTOs)
                            {
                                _standingOrderAppService.AddNewStandingOrder(standingOrderDTO, serviceHeader);
                            }

                            // The alert payload carries only the entry id, history id and
                            // guarantor id of each new entry. Other DTO fields are left at their
                            // defaults.
                            _brokerService.ProcessGuarantorAttachmentAccountAlerts(DMLCommand.Add, serviceHeader, loanGuarantorAttachmentHistoryEntries.Select(x => new LoanGuarantorAttachmentHistoryEntryDTO 
                            {
                                Id = x.Id, 
                                LoanGuarantorAttachmentHistoryId = x.LoanGuarantorAttachmentHistoryId,
                                LoanGuarantorId = x.LoanGuarantorId
                            }).ToArray());
                        }
                    }, journals);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when there is no posting period or no entries. Each entry's status change
        /// is saved in its own scope before the journals are bulk-saved. Entries therefore become
        /// Relieved even if BulkSave later writes no rows.
        /// </summary>
        public bool RelieveLoanGuarantors(List<LoanGuarantorAttachmentHistoryEntryDTO> loanGuarantorAttachmentHistoryEntries, 
            int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            var currentPostingPeriodDTO = _postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
            if (currentPostingPeriodDTO != null && loanGuarantorAttachmentHistoryEntries != null && loanGuarantorAttachmentHistoryEntries.Any())
            {
                var journals = new List<Journal>();
                // The incoming DTOs supply the account ids and attached amounts. The stored entity
                // is read only to check and change its status.
                foreach (var loanGuarantorAttachmentHistoryEntry in loanGuarantorAttachmentHistoryEntries)
                {
                    using (IDbContextScope scope = _dbContextScopeFactory.Create())
                    {
                        LoanGuarantorAttachmentHistoryEntry currentLoanGuarantorAttachmentHistoryEntry = _loanGuarantorAttachmentHistoryEntryRepository.Get(loanGuarantorAttachmentHistoryEntry.Id, serviceHeader);
                        // Only entries that are still Attached are processed, so an entry already
                        // Relieved, or an id not found, posts no journal and sets no alert fields.
                        if (currentLoanGuarantorAttachmentHistoryEntry != null && currentLoanGuarantorAttachmentHistoryEntry.Status == (byte) LoanGuarantorAttachmentHistoryEntryStatus.Attached) {
                            currentLoanGuarantorAttachmentHistoryEntry.Status = (byte) LoanGuarantorAttachmentHistoryEntryStatus.Relieved;

                            // Journals are built only when the status change actually saved rows,
                            // so one entry cannot be relieved twice through this path.
                            if (scope.SaveChanges(serviceHeader) > 0)
                            {
                                // Source is the original defaulter's loan account recorded on the
                                // history; destination is the guarantor account that the
                                // attachment created.
                                var loanGuarantorSourceCustomerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(loanGuarantorAttachmentHistoryEntry.LoanGuarantorAttachmentHistorySourceCustomerAccountId, serviceHeader);
                                var destinationCustomerAccountDTO = _customerAccountAppService.FindCustomerAccountDTO(loanGuarantorAttachmentHistoryEntry.DestinationCustomerAccountId, serviceHeader);

                                _customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> {loanGuarantorSourceCustomerAccountDTO, destinationCustomerAccountDTO}, serviceHeader, true);
                                // Only the destination's balances are refreshed, because only its
                                // PrincipalBalance and InterestBalance feed the amounts below.
                                _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> {destinationCustomerAccountDTO}, serviceHeader);

                                // The texts name the destination first and the source second,
                                // matching the direction in which the journals move the amounts
                                // back.
                                var loanGuarantorAttachmentRelievedPrimaryDescription = string.Format("Guarantor Relieving <Loan#{0} -to- Loan#{1}>", destinationCustomerAccountDTO.LoanCaseDocumentReferenceNumber, loanGuarantorSourceCustomerAccountDTO.LoanCaseDocumentReferenceNumber);
                                var loanGuarantorAttachmentRelievedSecondaryDescription = string.Format("Account#{0} -to- Account#{1}", destinationCustomerAccountDTO.FullAccountNumber, loanGuarantorSourceCustomerAccountDTO.FullAccountNumber);
                                var loanGuarantorAttachmentRelievedReference = string.Format("{0} -to- {1}", destinationCustomerAccountDTO.CustomerAccountTypeTargetProductDescription, loanGuarantorSourceCustomerAccountDTO.CustomerAccountTypeTargetProductDescription);

                                var loanGuarantorAttachmentRelievedAccountName = string.Format("{0} -to- {1}", destinationCustomerAccountDTO.AccountName, loanGuarantorSourceCustomerAccountDTO.AccountName);

                                // With the branch flag set, the amount first attached is moved
                                // back. Otherwise it is the destination's current outstanding
                                // balance, floored at zero. Example: 6,000 attached and a
                                // principal balance of -4,500 gives 6,000 with the flag and 4,500
                                // without it.
                                var principalAmount = destinationCustomerAccountDTO.BranchCompanyRelieveInitialAmountAttachedToGuarantor ? loanGuarantorAttachmentHistoryEntry.PrincipalAttached : destinationCustomerAccountDTO.PrincipalBalance * -1 > decimal.Zero ? destinationCustomerAccountDTO.PrincipalBalance * -1 : decimal.Zero;
                                var interestAmount = destinationCustomerAccountDTO.BranchCompanyRelieveInitialAmountAttachedToGuarantor ? loanGuarantorAttachmentHistoryEntry.InterestAttached : destinationCustomerAccountDTO.InterestBalance * -1 > decimal.Zero ? destinationCustomerAccountDTO.InterestBalance * -1 : decimal.Zero;

                                // The entry id is recorded on the journal, and the double entry
                                // runs between the two accounts' product charts in the reverse
                                // order of the attaching call.
                                var principalJournal = JournalFactory.CreateJournal(null, currentPostingPeriodDTO.Id, loanGuarantorSourceCustomerAccountDTO.BranchId, loanGuarantorAttachmentHistoryEntry.Id, 
                                    principalAmount, loanGuarantorAttachmentRelievedPrimaryDescription, loanGuarantorAttachmentRelievedSecondaryDescription, loanGuarantorAttachmentRelievedReference, moduleNavigationItemCode, 
                                    (int) TransactionType.RelieveLoanGuarantorAttachmentLoanAccount, null,  serviceHeader);
                                _journalEntryPostingService.PerformDoubleEntry(principalJournal, destinationCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, loanGuarantorSourceCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, destinationCustomerAccountDTO, loanGuarantorSourceCustomerAccountDTO, null, null, loanGuarantorAttachmentRelievedAccountName);
                                journals.Add(principalJournal);

                                // The interest journal passes the principal journal's id as its
                                // first argument, so the two journals of one relief are linked.
                                // The double entry uses the interest receivable charts.
                                var interestJournal = JournalFactory.CreateJournal(principalJournal.Id, currentPostingPeriodDTO.Id, loanGuarantorSourceCustomerAccountDTO.BranchId, loanGuarantorAttachmentHistoryEntry.Id,  
                                    interestAmount, loanGuarantorAttachmentRelievedPrimaryDescription, loanGuarantorAttachmentRelievedSecondaryDescription, loanGuarantorAttachmentRelievedReference, moduleNavigationItemCode,
                                    (int) TransactionType.RelieveLoanGuarantorAttachmentLoanAccount, null, serviceHeader);
                                _journalEntryPostingService.PerformDoubleEntry(interestJournal, destinationCustomerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, loanGuarantorSourceCustomerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, destinationCustomerAccountDTO, loanGuarantorSourceCustomerAccountDTO, null, null, loanGuarantorAttachmentRelievedAccountName);
                                journals.Add(interestJournal);

                                // These alert fields are written on the caller's DTO. The last
                                // loop in the callback reads AccountAlertCustomerId to decide
                                // which entries raise an alert.
                                loanGuarantorAttachmentHistoryEntry.AccountAlertCustomerId = loanGuarantorSourceCustomerAccountDTO.CustomerId;
                                loanGuarantorAttachmentHistoryEntry.AccountAlertPrimaryDescription = loanGuarantorAttachmentRelievedPrimaryDescription;
                                loanGuarantorAttachmentHistoryEntry.AccountAlertSecondaryDescription = loanGuarantorAttachmentRelievedSecondaryDescription;
                                loanGuarantorAttachmentHistoryEntry.AccountAlertReference = loanGuarantorAttachmentRelievedReference;
                                loanGuarantorAttachmentHistoryEntry.AccountAlertTotalValue = (principalAmount + interestAmount);
                            }
                        }
                    }
                }

                // Standing-order unlocking, guarantor reattachment and alerts happen only if the
                // bulk save reports written rows.
                _journalEntryPostingService.BulkSave(serviceHeader, cb =>
                {
                    result = cb.RowCount > 0;
                    if (result)
                    {
                        // Standing orders are gathered for every input entry, including those
                        // skipped above, by looking up orders whose beneficiary is the entry's
                        // source account.
                        var destinationLoanStandingOrders = new List<StandingOrderDTO>();
                        foreach (var loanGuarantorAttachmentHistoryEntry in loanGuarantorAttachmentHistoryEntries)
                        {

                            List<StandingOrderDTO> loanGuarantorAttachmentHistoryEntryStandingOrderDTOs =
                                _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(
                                    loanGuarantorAttachmentHistoryEntry
                                        .LoanGuarantorAttachmentHistorySourceCustomerAccountId, serviceHeader);
                            if (loanGuarantorAttachmentHistoryEntryStandingOrderDTOs != null &&
                                loanGuarantorAttachmentHistoryEntryStandingOrderDTOs.Any())
                            {
                                destinationLoanStandingOrders.AddRange(
                                    loanGuarantorAttachmentHistoryEntryStandingOrderDTOs);
                            }
                        }

                        // All gathered orders are unlocked in one call with the same reason text.
                        _standingOrderAppService.UnlockStandingOrders(destinationLoanStandingOrders, "<Guarantors Relieved>", serviceHeader);

                        foreach (var loanGuarantorAttachmentHistoryEntry in loanGuarantorAttachmentHistoryEntries)
                        {
                            // AttachLoanCaseGuarantors is called once per entry that has a
                            // non-empty source loan case id, so entries sharing a loan case call
                            // it more than once.
                            if (loanGuarantorAttachmentHistoryEntry
                                .LoanGuarantorAttachmentHistorySourceCustomerAccountLoanCaseId != null &&
                                loanGuarantorAttachmentHistoryEntry
                                    .LoanGuarantorAttachmentHistorySourceCustomerAccountLoanCaseId.Value !=
                                Guid.Empty)
                            {
                                _loanGuarantorAppService.AttachLoanCaseGuarantors(loanGuarantorAttachmentHistoryEntry
                                    .LoanGuarantorAttachmentHistorySourceCustomerAccountLoanCaseId.Value, serviceHeader);
                            }
                        }

                        // Only entries that were actually relieved in this call had their alert
                        // customer set above. Others are skipped as long as they arrive with an
                        // empty id.
                        foreach (var loanGuarantorAttachmentHistoryEntry in loanGuarantorAttachmentHistoryEntries)
                        {
                            if (loanGuarantorAttachmentHistoryEntry.AccountAlertCustomerId != Guid.Empty)
                            {
                                    _brokerService.ProcessGuarantorRelievingAccountAlerts(DMLCommand.Add, serviceHeader, loanGuarantorAttachmentHistoryEntry);
                            }
                        }
                    }
                }, journals);
            }

            return result;
        }

        /// <summary>
        /// Filters by date range, text and customer filter, and pages with sort key SequentialId.
        /// Product descriptions are filled on the page's DTOs before returning. Returns null when
        /// the repository yields no page collection.
        /// </summary>
        public PageCollectionInfo<LoanGuarantorAttachmentHistoryDTO> FindLoanGuarantorAttachmentHistories(DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var specification = LoanGuarantorAttachmentHistorySpecifications.LoanGuarantorAttachmentHistoryFullText(startDate, endDate, text, customerFilter);
                var sort = new List<string> { "SequentialId" };
                var pageCollection = _loanGuarantorAttachmentHistoryRepository.AllMatchingPaged(specification, pageIndex, pageSize, sort, true, serviceHeader);
                if (pageCollection != null)
                {
                    var loanGuarantorAttachmentHistoryDTOs = pageCollection.PageCollection.ProjectedAsCollection<LoanGuarantorAttachmentHistoryDTO>();
                    _customerAccountAppService.FetchCustomerAccountsProductDescription(loanGuarantorAttachmentHistoryDTOs, serviceHeader, true);
                    // ItemsCount is the total match count across all pages, not the size of this
                    // page.
                    var totalCount = pageCollection.ItemsCount;

                    return new PageCollectionInfo<LoanGuarantorAttachmentHistoryDTO> { PageCollection = loanGuarantorAttachmentHistoryDTOs, ItemsCount = totalCount };
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null, not an empty list, for an empty id or when no entries match.
        /// </summary>
        public List<LoanGuarantorAttachmentHistoryEntryDTO> FindLoanGuarantorAttachmentHistoryEntriesByLoanGuarantorAttachmentHistoryId(Guid loanGuarantorAttachmentHistoryId, ServiceHeader serviceHeader)
        {
            if (loanGuarantorAttachmentHistoryId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var specification = LoanGuarantorAttachmentHistoryEntrySpecifications.LoanGuarantorWithLoanGuarantorAttachmentHistoryId(loanGuarantorAttachmentHistoryId);
                    var loanGuarantorAttachmentHistoryEntries = _loanGuarantorAttachmentHistoryEntryRepository.AllMatching(specification, serviceHeader);

                    if (loanGuarantorAttachmentHistoryEntries != null && loanGuarantorAttachmentHistoryEntries.Any())
                    {
                        var loanGuarantorAttachmentHistoryEntryDTOs = loanGuarantorAttachmentHistoryEntries.ProjectedAsCollection<LoanGuarantorAttachmentHistoryEntryDTO>();
                        _customerAccountAppService.FetchCustomerAccountsProductDescription(loanGuarantorAttachmentHistoryEntryDTOs, serviceHeader, true);

                        return loanGuarantorAttachmentHistoryEntryDTOs;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for an empty id or when no history has that id.
        /// </summary>
        public LoanGuarantorAttachmentHistoryDTO FindLoanGuarantorAttachmentHistory(Guid loanGuarantorAttachmentHistoryId, ServiceHeader serviceHeader)
        {
            if (loanGuarantorAttachmentHistoryId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var loanGuarantorAttachmentHistory = _loanGuarantorAttachmentHistoryRepository.Get(loanGuarantorAttachmentHistoryId, serviceHeader);
                    if (loanGuarantorAttachmentHistory != null)
                    {
                        return loanGuarantorAttachmentHistory.ProjectedAs<LoanGuarantorAttachmentHistoryDTO>();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for an empty id or when no entry has that id.
        /// </summary>
        public LoanGuarantorAttachmentHistoryEntryDTO FindLoanGuarantorAttachmentHistoryEntry(Guid loanGuarantorAttachmentHistoryEntryId, ServiceHeader serviceHeader)
        {
            if (loanGuarantorAttachmentHistoryEntryId != Guid.Empty)
            {
                using (_dbContextScopeFactory.CreateReadOnly())
                {
                    var loanGuarantorAttachmentHistory = _loanGuarantorAttachmentHistoryEntryRepository.Get(loanGuarantorAttachmentHistoryEntryId, serviceHeader);
                    if (loanGuarantorAttachmentHistory != null)
                    {
                        return loanGuarantorAttachmentHistory.ProjectedAs<LoanGuarantorAttachmentHistoryEntryDTO>();
                    }
                }
            }
            return null;
        }

        #endregion

        #region Auxiliary Methods

        /// <summary>
        /// Adds one history for the loan account even when no loan product can be found, in which
        /// case no entries follow it. For each guarantor it creates a loan case and loan account,
        /// two journals, an Attached entry and a standing order, appending each to the caller's
        /// lists and saving none of them.
        /// </summary>
        private void AttachLoanGuarantors(CustomerAccountDTO customerLoanAccountDTO, PostingPeriodDTO postingPeriodDTO, LoanProductDTO loanProductDTO, IEnumerable<LoanGuarantorDTO> targetLoanGuarantorDTOs, List<Journal> journals, List<LoanGuarantorAttachmentHistory> loanGuarantorAttachmentHistories, List<LoanGuarantorAttachmentHistoryEntry> loanGuarantorAttachmentHistoryEntries, List<StandingOrderDTO> standingOrderDTOs, int standingOrderTrigger, int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            // The history records the account's balances as they are, still negative, before any
            // attachment.
            var loanGuarantorAttachmentHistory = LoanGuarantorAttachmentHistoryFactory.CreateLoanGuarantorAttachmentHistory(customerLoanAccountDTO.Id, customerLoanAccountDTO.PrincipalBalance, customerLoanAccountDTO.InterestBalance);
            loanGuarantorAttachmentHistories.Add(loanGuarantorAttachmentHistory);

            // Reassigning the parameter affects only this call, so when the caller passes null the
            // product is looked up again for each loan account.
            if (loanProductDTO == null)
            {
                loanProductDTO = _loanProductAppService.FindLoanProduct(customerLoanAccountDTO.CustomerAccountTypeTargetProductId, serviceHeader);
            }

            if (loanProductDTO != null)
            {
                foreach (var targetLoanGuarantorDTO in targetLoanGuarantorDTOs)
                {
                    // The guarantor's new loan is principal plus interest attached. Example: 6,000
                    // plus 450 gives 6,450.
                    var loanAmount = (targetLoanGuarantorDTO.PrincipalAttached + targetLoanGuarantorDTO.InterestAttached);
                    // Starts from the registered term in months, at least 1. If the term is null,
                    // .Value throws InvalidOperationException before any due-date check.
                    var paymentCount = Math.Max(1, customerLoanAccountDTO.LoanCaseLoanRegistrationTermInMonths.Value);
                    // A known last due date overrides the term: a past date gives one payment. A
                    // date 95 days away gives 95 / 30 = 3 by integer division, and one 20 days
                    // away gives 0, which is raised to 1.
                    if (customerLoanAccountDTO.LoanLastPaymentDueDate != null)
                    {
                        if (customerLoanAccountDTO.LoanLastPaymentDueDate.Value < DateTime.Today)
                        {
                            paymentCount = 1;
                        }
                        else
                        {
                            paymentCount = Math.Max(1, (customerLoanAccountDTO.LoanLastPaymentDueDate.Value.Subtract(DateTime.Today).Days/30));
                        }
                    }
                    // A negative grace period is treated as zero. The value delays the standing
                    // order's start and is passed to the schedule.
                    var gracePeriodInDays = Math.Max(0, customerLoanAccountDTO.LoanCaseLoanRegistrationGracePeriod.Value);

                    var loanDescription = customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + " Attachment For " + customerLoanAccountDTO.FormattedCustomerMemberNumber + " - " + customerLoanAccountDTO.CustomerFullName + " To " + targetLoanGuarantorDTO.FormattedCustomerMemberNumber + " - " + targetLoanGuarantorDTO.CustomerFullName;
                    var loanReference = "Loan#" + customerLoanAccountDTO.LoanCaseDocumentReferenceNumber + " - " + customerLoanAccountDTO.LoanClassificationDescription;
                    var primaryDescription = "Defaulter <" + customerLoanAccountDTO.CustomerFullName + " - " + customerLoanAccountDTO.FormattedCustomerMemberNumber + ">";

                    // The loan case is opened for the guarantor on the resolved product, with the
                    // payment count and amount above. If it returns null, this guarantor gets no
                    // account, journal, entry or standing order.
                    var loanCaseDTO = _loanCaseAppService.AddNewLoanCase(targetLoanGuarantorDTO, loanProductDTO, paymentCount, loanAmount, loanDescription + " - " + loanReference, primaryDescription ?? "", serviceHeader);
                    if (loanCaseDTO != null)
                    {
                        // The guarantor's new loan account uses the defaulter's branch but the
                        // resolved loan product, and it is linked to the new loan case.
                        var customerAccountDTO = _customerAccountAppService.AddNewCustomerAccount(new CustomerAccountDTO 
                        {
                            BranchId = customerLoanAccountDTO.BranchId, 
                            BranchCode = customerLoanAccountDTO.BranchCode, 
                            CustomerId = targetLoanGuarantorDTO.CustomerId, 
                            LoanCaseId = loanCaseDTO.Id, 
                            Description = primaryDescription,
                            CustomerAccountTypeProductCode = (int) ProductType.Loan, 
                            CustomerAccountTypeTargetProductId = loanProductDTO.Id, 
                            CustomerAccountTypeTargetProductCode = loanProductDTO.Code,  
                            Status = (byte) CustomerAccountStatus.Active
                        }, serviceHeader);

                        // A null account skips the rest for this guarantor, while the loan case
                        // just created remains.
                        if (customerAccountDTO != null)
                        {
                            // The principal share moves from the defaulter's product chart to the
                            // new product chart, between the defaulter's account and the
                            // guarantor's new one. The relief journals later run the other way.
                            var destinationCustomerPrincipalJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, customerLoanAccountDTO.BranchId, null, targetLoanGuarantorDTO.PrincipalAttached, loanDescription, loanReference, primaryDescription, moduleNavigationItemCode, 
                                (int) TransactionType.AttachLoanGuarantor, null, serviceHeader);
                            _journalEntryPostingService.PerformDoubleEntry(destinationCustomerPrincipalJournal, customerLoanAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, loanProductDTO.ChartOfAccountId, customerLoanAccountDTO, customerAccountDTO, null, null, null);
                            journals.Add(destinationCustomerPrincipalJournal);

                            var destinationCustomerInterestJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, customerLoanAccountDTO.BranchId, null, targetLoanGuarantorDTO.InterestAttached, loanDescription, loanReference, primaryDescription, moduleNavigationItemCode, 
                                (int) TransactionType.AttachLoanGuarantor, null, serviceHeader);
                            // Interest moves the same way between the two interest receivable
                            // charts, in its own journal with no parent id.
                            _journalEntryPostingService.PerformDoubleEntry(destinationCustomerInterestJournal, customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, loanProductDTO.InterestReceivableChartOfAccountId, customerLoanAccountDTO, customerAccountDTO, null, null, null);
                            journals.Add(destinationCustomerInterestJournal);

                            // Status is set to Attached because RelieveLoanGuarantors acts only on
                            // entries in that state.
                            var loanGuarantorAttachmentHistoryEntry = LoanGuarantorAttachmentHistoryEntryFactory.CreateLoanGuarantorAttachmentHistoryEntry(loanGuarantorAttachmentHistory.Id, targetLoanGuarantorDTO.Id, customerAccountDTO.Id, targetLoanGuarantorDTO.PrincipalAttached, targetLoanGuarantorDTO.InterestAttached, primaryDescription);
                            loanGuarantorAttachmentHistoryEntry.Status = (byte) LoanGuarantorAttachmentHistoryEntryStatus.Attached;
                            loanGuarantorAttachmentHistoryEntries.Add(loanGuarantorAttachmentHistoryEntry);


                            // The loan amount is passed negated, and the periodic payment is
                            // computed from the product's interest mode, frequency, rate and
                            // rounding together with the payment count above.
                            var paymentPerPeriod = (decimal) _financialsService.Pmt(loanProductDTO.LoanInterestCalculationMode, paymentCount, loanProductDTO.LoanRegistrationPaymentFrequencyPerYear, loanProductDTO.LoanInterestAnnualPercentageRate, -(double) loanAmount, loanProductDTO.LoanRegistrationRoundingType);
                            var amortizationTableEntries = _financialsService.RepaymentSchedule(paymentCount, loanProductDTO.LoanRegistrationPaymentFrequencyPerYear, gracePeriodInDays, loanProductDTO.LoanInterestCalculationMode, loanProductDTO.LoanInterestAnnualPercentageRate, -(double) loanAmount, loanProductDTO.LoanRegistrationRoundingType, null, loanProductDTO.LoanRegistrationRebasePaymentDueDate);
                            // First() and Last() on the schedule throw if it has no rows. The
                            // first interest payment is raised to the product minimum. Example: a
                            // scheduled 120 with a minimum of 200 gives 200.
                            var interest = Math.Max(amortizationTableEntries.First().InterestPayment, loanProductDTO.LoanRegistrationMinimumInterestAmount);

                            // The order pays into the guarantor's new loan account from now plus
                            // the grace days until the last scheduled due date. It fires on the
                            // caller's trigger at the product's payment frequency.
                            var standingOrderDTO = new StandingOrderDTO
                            {
                                ChargeType = (int) TransactionChargeType.Standard, 
                                Trigger = standingOrderTrigger, 
                                BeneficiaryCustomerAccountId = customerAccountDTO.Id, 
                                BeneficiaryProductProductCode = (int) ProductType.Loan, 
                                PaymentPerPeriod = paymentPerPeriod, 
                                Principal = amortizationTableEntries.First().PrincipalPayment, 
                                Interest = Math.Max(interest, amortizationTableEntries.First().InterestPayment),
                                DurationStartDate = DateTime.Now.AddDays(gracePeriodInDays), 
                                DurationEndDate = amortizationTableEntries.Last().DueDate, 
                                ScheduleFrequency = loanProductDTO.LoanRegistrationPaymentFrequencyPerYear
                            };

                            // The fuzzy amounts start out equal to the exact payment, principal
                            // and interest.
                            standingOrderDTO.FuzzyPaymentPerPeriod = standingOrderDTO.PaymentPerPeriod;
                            standingOrderDTO.FuzzyPrincipal = standingOrderDTO.Principal;
                            standingOrderDTO.FuzzyInterest = standingOrderDTO.Interest;

                            standingOrderDTOs.Add(standingOrderDTO);
                        }
                    }
                }
            }
        }
        
        #endregion
    }
}
