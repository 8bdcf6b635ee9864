/*
 * Manages bank-to-bank payment requests and their apportionment entries through creation, optional
 * automatic matching to a customer account, reconciliation, audit, posting to the ledger and
 * reversal of failed postings. Writes open a context scope from the factory with the JoinExisting
 * option and save through it, while finders open read-only scopes with the same option. The
 * request's Status byte decides which step may run next: creation leaves PendingMatch or
 * PendingReconciliation, reconciliation and unposting leave PendingVerification, posting begins by
 * setting Posted, and validation or posting failures set ExceptionRaised. Posting turns the stored
 * entries into journals, splitting loan payments between penalties, interest and principal, and
 * hands all journals to a bulk save whose callback settles the outcome. The broker service is
 * notified after auto-matching adds a default entry, after an authorized audit and after a
 * successful unpost.
 */
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.RegistryModule.Services;
using Application.MainBoundedContext.Services;
using Kent.Boogaart.KBCsv;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BankToBankRequestAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.BankToBankRequestEntryAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Application.MainBoundedContext.AccountsModule.Services
{
    public class BankToBankRequestAppService : IBankToBankRequestAppService
    {
        /// <summary>
        /// Source of the scopes every method uses: writing methods call Create and finders call
        /// CreateReadOnly, both with DbContextScopeOption.JoinExisting.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;

        /// <summary>
        /// Repository for the request aggregate; status changes are made on entities it returns and
        /// persisted by the surrounding scope's save.
        /// </summary>
        private readonly IRepository<BankToBankRequest> _bankToBankRequestRepository;

        /// <summary>
        /// Repository for apportionment entries, which reference their request through
        /// BankToBankRequestId.
        /// </summary>
        private readonly IRepository<BankToBankRequestEntry> _bankToBankRequestEntryRepository;

        /// <summary>
        /// Checks value dates during creation and reconciliation, and supplies the cached current
        /// posting period that posting journals are created under.
        /// </summary>
        private readonly IPostingPeriodAppService _postingPeriodAppService;

        /// <summary>
        /// Supplies the cached ledger mapping for the bank deposits control account used by
        /// auto-match, and performs the single entries, double entries and final bulk save during
        /// posting.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;

        /// <summary>
        /// Looks up customer accounts, their product descriptions and balances while posting, and
        /// the accounts reached through a payroll number while matching.
        /// </summary>
        private readonly ICustomerAccountAppService _customerAccountAppService;

        /// <summary>
        /// Resolves a request's DocumentReferenceNumber to payroll numbers during auto-matching.
        /// </summary>
        private readonly IPayrollNumberAppService _payrollNumberAppService;

        /// <summary>
        /// Provides the aggregate apportioned total reported by the paged entry finder.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;

        /// <summary>
        /// Receives the request after auto-matched creation, after an authorized audit and after a
        /// successful unpost.
        /// </summary>
        private readonly IBrokerService _brokerService;

        /// <summary>
        /// Provides the upload directory that import file names are resolved against.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// Every dependency is required; a null argument raises ArgumentNullException named after
        /// that parameter, and fields are assigned only after all ten checks pass, so a constructed
        /// service holds no null collaborator.
        /// </summary>
        public BankToBankRequestAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<BankToBankRequest> bankToBankRequestRepository, IRepository<BankToBankRequestEntry> bankToBankRequestEntryRepository, IPostingPeriodAppService postingPeriodAppService, IJournalEntryPostingService journalEntryPostingService, ICustomerAccountAppService customerAccountAppService, IPayrollNumberAppService payrollNumberAppService, ISqlCommandAppService sqlCommandAppService, IBrokerService brokerService, IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            if (dbContextScopeFactory == null)
            {
                throw new ArgumentNullException("dbContextScopeFactory");
            }
            if (bankToBankRequestRepository == null)
            {
                throw new ArgumentNullException("bankToBankRequestRepository");
            }
            if (bankToBankRequestEntryRepository == null)
            {
                throw new ArgumentNullException("bankToBankRequestEntryRepository");
            }
            if (postingPeriodAppService == null)
            {
                throw new ArgumentNullException("postingPeriodAppService");
            }
            if (journalEntryPostingService == null)
            {
                throw new ArgumentNullException("journalEntryPostingService");
            }
            if (customerAccountAppService == null)
            {
                throw new ArgumentNullException("customerAccountAppService");
            }
            if (payrollNumberAppService == null)
            {
                throw new ArgumentNullException("payrollNumberAppService");
            }
            if (sqlCommandAppService == null)
            {
                throw new ArgumentNullException("sqlCommandAppService");
            }
            if (brokerService == null)
            {
                throw new ArgumentNullException("brokerService");
            }
            if (serviceBrokerConfigOptions == null)
            {
                throw new ArgumentNullException("serviceBrokerConfigOptions");
            }
            this._dbContextScopeFactory = dbContextScopeFactory;
            this._bankToBankRequestRepository = bankToBankRequestRepository;
            this._bankToBankRequestEntryRepository = bankToBankRequestEntryRepository;
            this._postingPeriodAppService = postingPeriodAppService;
            this._journalEntryPostingService = journalEntryPostingService;
            this._customerAccountAppService = customerAccountAppService;
            this._payrollNumberAppService = payrollNumberAppService;
            this._sqlCommandAppService = sqlCommandAppService;
            this._brokerService = brokerService;
            this._serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        /// <summary>
        /// Creates one request and, when auto-matching finds an account, a default entry for it.
        /// The DTO passed in is changed in place: BranchId and ChartOfAccountId can be overwritten
        /// before the entity is built. Returns null for a null DTO or when the save reports no
        /// rows; otherwise it returns a projection of the saved entity.
        /// </summary>
        public async Task<BankToBankRequestDTO> AddNewBankToBankRequestAsync(BankToBankRequestDTO bankToBankRequestDTO, Boolean autoMatch, ServiceHeader serviceHeader)
        {
            BankToBankRequestDTO result;
            // A null DTO returns null without opening a scope or touching storage.
            if (bankToBankRequestDTO == null)
            {
                result = null;
            }
            else
            {
                bool valueDateIsValid = false;
                // The value date is checked only when it is set and not DateTime.MinValue. With no
                // value date, valueDateIsValid stays false, but the later out-of-range override repeats this
                // same test, so an empty value date never raises an exception.
                if (bankToBankRequestDTO.ValueDate != null && bankToBankRequestDTO.ValueDate != DateTime.MinValue)
                {
                    valueDateIsValid = this._postingPeriodAppService.EvaluateValueDateValidity((DateTime)bankToBankRequestDTO.ValueDate, bankToBankRequestDTO.ValueDateOverridePermitted, serviceHeader);
                }
                // Starts with an empty message and no account, so without autoMatch the request
                // gets an empty ExceptionMessage and the PendingMatch status.
                Tuple<String, CustomerAccountDTO> tupleCustomerAccountDetails = new Tuple<String, CustomerAccountDTO>(String.Empty, null);
                CustomerAccountDTO ancillaryCustomerAccountDTOMatch = null;
                // MatchCustomerAccount catches its own exceptions and returns the message in the
                // tuple, so a failed lookup leaves the request unmatched instead of throwing here.
                if (autoMatch)
                {
                    tupleCustomerAccountDetails = this.MatchCustomerAccount(bankToBankRequestDTO, serviceHeader);
                    ancillaryCustomerAccountDTOMatch = tupleCustomerAccountDetails.Item2;

                    // A match moves the request to the matched account's branch; without one the
                    // caller's BranchId is kept.
                    if (ancillaryCustomerAccountDTOMatch != null)
                    {
                        bankToBankRequestDTO.BranchId = ancillaryCustomerAccountDTOMatch.BranchId;
                    }

                    // With autoMatch on, the debit ledger account becomes the bank deposits
                    // control account whenever a cached mapping exists, even if no customer
                    // account matched; a missing mapping keeps the caller's ChartOfAccountId.
                    SystemGeneralLedgerAccountMappingSummaryDTO mappingSummaryDTO = _journalEntryPostingService.GetCachedSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode((Int32)SystemGeneralLedgerAccountCode.AccountsPay_BankDepositsControl, serviceHeader);
                    if (mappingSummaryDTO != null)
                    {
                        bankToBankRequestDTO.ChartOfAccountId = mappingSummaryDTO.ChartOfAccountId;
                    }
                }
                // Factory creation, the status rules and the save share this one scope; the
                // default entry is added afterwards through a separate call.
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    // The entity is built from the DTO fields in the factory's parameter order, so
                    // the value date and reference fields pass through unchanged.
                    BankToBankRequest bankToBankRequest = BankToBankRequestFactory.CreateBankToBankRequest(bankToBankRequestDTO.BranchId, bankToBankRequestDTO.ChartOfAccountId, bankToBankRequestDTO.TransactionReferenceCode, bankToBankRequestDTO.TransactionDate, bankToBankRequestDTO.TotalAmount, bankToBankRequestDTO.Currency, bankToBankRequestDTO.DocumentReferenceNumber, bankToBankRequestDTO.BankCode, bankToBankRequestDTO.BranchCode, bankToBankRequestDTO.PaymentDate, bankToBankRequestDTO.PaymentReferenceCode, bankToBankRequestDTO.PaymentCode, bankToBankRequestDTO.PaymentMode, bankToBankRequestDTO.PaymentAmount, bankToBankRequestDTO.AdditionalInfo, bankToBankRequestDTO.AccountNumber, bankToBankRequestDTO.AccountName, bankToBankRequestDTO.InstitutionCode, bankToBankRequestDTO.InstitutionName, bankToBankRequestDTO.SystemTraceAuditNumber, bankToBankRequestDTO.ValueDate);
                    // A blank transaction reference is replaced with DateTime.Now.Ticks written as
                    // decimal digits; the projection after saving carries that value back to the
                    // caller.
                    if (string.IsNullOrWhiteSpace(bankToBankRequestDTO.TransactionReferenceCode))
                    {
                        bankToBankRequest.TransactionReferenceCode = string.Format("{0}", DateTime.Now.Ticks);
                    }
                    // Holds any exception text from matching; it is empty when matching was
                    // skipped or ran without error.
                    bankToBankRequest.ExceptionMessage = tupleCustomerAccountDetails.Item1;
                    // A matched account yields PendingReconciliation with RecordStatus Active; an
                    // unmatched request gets PendingMatch and keeps the record status the factory
                    // gave it.
                    bankToBankRequest.Status = (Byte)((ancillaryCustomerAccountDTOMatch != null) ? (Int32)BankToBankRequestStatus.PendingReconciliation : (Int32)BankToBankRequestStatus.PendingMatch);
                    if (bankToBankRequest.Status == (Byte)BankToBankRequestStatus.PendingReconciliation)
                    {
                        bankToBankRequest.RecordStatus = (Byte)RecordStatus.Active;
                    }
                    // This check runs after the status is chosen, so it overrides both
                    // PendingMatch and PendingReconciliation and replaces any matching message.
                    // Example: a matched request whose set value date is rejected becomes
                    // ExceptionRaised, and the status test further down then skips the default
                    // entry and the broker call.
                    if (!valueDateIsValid)
                    {
                        if (bankToBankRequestDTO.ValueDate != null && bankToBankRequestDTO.ValueDate != DateTime.MinValue)
                        {
                            bankToBankRequest.Status = (Byte)BankToBankRequestStatus.ExceptionRaised;
                            bankToBankRequest.ExceptionMessage = "Value date is out of range";
                        }
                    }
                    // The request is saved before any entry, so the entry can reference the
                    // generated Id.
                    this._bankToBankRequestRepository.Add(bankToBankRequest, serviceHeader);
                    Int32 savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                    // The DTO is replaced by a projection of the saved entity, giving the caller
                    // the generated Id, final Status and any generated reference; zero saved rows
                    // make it null.
                    bankToBankRequestDTO = ((savedCount > 0) ? bankToBankRequest.ProjectedAs<BankToBankRequestDTO>() : null);
                }
                // Only a request that ends in PendingReconciliation gets a default entry;
                // ancillaryCustomerAccountDTOMatch is non-null here because that status is set
                // only when a match was found.
                if (bankToBankRequestDTO != null && bankToBankRequestDTO.Status == (Byte)BankToBankRequestStatus.PendingReconciliation)
                {
                    // The default entry apportions the whole PaymentAmount to the matched
                    // account's outstanding liability, with remarks built as document reference, "
                    // - ", then the customer's full name.
                    BankToBankRequestEntryDTO defaultBankToBankRequestEntryDTO = new BankToBankRequestEntryDTO
                    {
                        BankToBankRequestId = bankToBankRequestDTO.Id,
                        CustomerAccountId = ancillaryCustomerAccountDTOMatch.Id,
                        ApportionTo = (Byte)ApportionTo.CustomerAccount,
                        ApportionedComponent = (Byte)ApportionedComponent.AllOutstandingLiability,
                        ApportionedAmount = bankToBankRequestDTO.PaymentAmount,
                        Remarks = (bankToBankRequestDTO.DocumentReferenceNumber + " - ") + ancillaryCustomerAccountDTOMatch.CustomerFullName,
                        Status = (Byte)BankToBankRequestEntryStatus.Pending
                    };
                    // The single-entry method reads the request again by Id and returns null if it
                    // is not found, in which case the broker is not called.
                    defaultBankToBankRequestEntryDTO = (await this.AddNewBankToBankRequestEntryAsync(defaultBankToBankRequestEntryDTO, serviceHeader));
                    if (defaultBankToBankRequestEntryDTO != null)
                    {
                        // The broker is notified only after the entry is stored, with the
                        // projected request wrapped in a one-element array.
                        this._brokerService.ProcessBankToBankRequests(DMLCommand.Create, serviceHeader, new List<BankToBankRequestDTO> { bankToBankRequestDTO }.ToArray());
                    }
                }
                result = bankToBankRequestDTO;
            }
            return result;
        }

        /// <summary>
        /// Creates a request with caller-supplied entries. Returns null for a null request, a null
        /// entry list or an empty one. When the apportioned amounts differ from PaymentAmount it
        /// throws InvalidOperationException before anything is saved, e.g. entries of 600 and 300
        /// against a payment of 1000.
        /// </summary>
        public async Task<BankToBankRequestDTO> AddNewBankToBankRequestAsync(BankToBankRequestDTO bankToBankRequestDTO, List<BankToBankRequestEntryDTO> bankToBankRequestEntryDTOs, Boolean autoMatch, ServiceHeader serviceHeader)
        {
            BankToBankRequestDTO result;
            if (bankToBankRequestDTO == null || bankToBankRequestEntryDTOs == null || !bankToBankRequestEntryDTOs.Any())
            {
                result = null;
            }
            else
            {
                // The decimal sum must match exactly: three entries of 333.33 total 999.99, which
                // fails against 1000.
                if (bankToBankRequestEntryDTOs.Sum((BankToBankRequestEntryDTO x) => x.ApportionedAmount) != bankToBankRequestDTO.PaymentAmount)
                {
                    throw new InvalidOperationException("Sorry, but apportioned values must be equal to payment amount!");
                }
                // With autoMatch and a successful match, the single-entry overload has already
                // added one AllOutstandingLiability entry for the full amount. That entry is
                // removed below so that only the caller's entries remain.
                bankToBankRequestDTO = await this.AddNewBankToBankRequestAsync(bankToBankRequestDTO, autoMatch, serviceHeader);
                // Nothing further runs when the first save returned no request, and null is
                // returned.
                if (bankToBankRequestDTO != null)
                {
                    // Entries already on the request are read and removed before the caller's are
                    // added; when none exist the finder returns null, and the removal returns
                    // false without saving anything.
                    await this.RemoveBankToBankRequestEntriesAsync(await this.FindBankToBankRequestEntriesByBankToBankRequestIdAsync(bankToBankRequestDTO.Id, serviceHeader), serviceHeader);
                    // Entries are tied to the new request Id regardless of any BankToBankRequestId
                    // they carry.
                    if (await this.AddNewBankToBankRequestEntriesAsync(bankToBankRequestDTO.Id, bankToBankRequestEntryDTOs, serviceHeader))
                    {
                        // The request is read again so its current state, including
                        // BranchCompanyEnforceBankToBankReconciliationVerification, comes from the
                        // store rather than from the creation projection.
                        bankToBankRequestDTO = (await this.FindBankToBankRequestAsync(bankToBankRequestDTO.Id, serviceHeader));
                        // Reconciliation returns false unless the stored request is still
                        // PendingMatch with RecordStatus Awaiting, so the automatic audit below
                        // runs only for requests in that state; a rejected value date throws
                        // ArgumentOutOfRangeException from here.
                        bool statusReconciled = (await this.ReconcileBankToBankRequestAsync(bankToBankRequestDTO, serviceHeader));
                        if (statusReconciled)
                        {
                            // A false verification flag authorizes the request at once with the
                            // remark "(Verification Bypassed)", which also notifies the broker; a
                            // null or true flag leaves it waiting for a manual audit.
                            if (bankToBankRequestDTO.BranchCompanyEnforceBankToBankReconciliationVerification != null)
                            {
                                if (!(bool)bankToBankRequestDTO.BranchCompanyEnforceBankToBankReconciliationVerification)
                                {
                                    bankToBankRequestDTO.AuditRemarks = "(Verification Bypassed)";
                                    await this.AuditBankToBankRequestReconciliationAsync(bankToBankRequestDTO, (Int32)BankToBankRequestAuthOption.Authorize, serviceHeader);
                                }
                            }
                        }
                    }
                }
                result = bankToBankRequestDTO;
            }
            return result;
        }

        /// <summary>
        /// Overwrites the stored value date, ledger account and amounts from the DTO without
        /// checking the request's status; PaymentAmount is written to both TotalAmount and
        /// PaymentAmount. Returns false for a null DTO, an empty Id or an unknown request.
        /// </summary>
        public async Task<bool> UpdateBankToBankRequestAsync(BankToBankRequestDTO bankToBankRequestDTO, ServiceHeader serviceHeader)
        {
            bool result;
            if (bankToBankRequestDTO == null || bankToBankRequestDTO.Id == Guid.Empty)
            {
                result = false;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequest entity = await this._bankToBankRequestRepository.GetAsync(bankToBankRequestDTO.Id, serviceHeader);
                    if (entity != null)
                    {
                        entity.ValueDate = bankToBankRequestDTO.ValueDate;
                        entity.DocumentReferenceNumber = bankToBankRequestDTO.PaymentReferenceCode;
                        entity.AdditionalInfo = bankToBankRequestDTO.PaymentReferenceCode;
                        entity.AccountNumber = bankToBankRequestDTO.PaymentReferenceCode;
                        entity.PaymentReferenceCode = bankToBankRequestDTO.PaymentReferenceCode;
                        entity.ChartOfAccountId = bankToBankRequestDTO.ChartOfAccountId;
                        entity.TotalAmount = bankToBankRequestDTO.PaymentAmount;
                        entity.PaymentAmount = bankToBankRequestDTO.PaymentAmount;
                        // The test is >= 0, so a save that writes no rows still reports success.
                        result = await dbContextScope.SaveChangesAsync(serviceHeader) >= 0;
                        return result;
                    }
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Moves a request from PendingMatch to PendingVerification with RecordStatus Awaiting. The
        /// value date is checked before any lookup, and a rejected date throws
        /// ArgumentOutOfRangeException rather than returning false; unlike creation, a
        /// DateTime.MinValue date is also sent to the check.
        /// </summary>
        public async Task<bool> ReconcileBankToBankRequestAsync(BankToBankRequestDTO bankToBankRequestDTO, ServiceHeader serviceHeader)
        {
            bool result;
            if (bankToBankRequestDTO == null)
            {
                result = false;
            }
            else
            {
                if (bankToBankRequestDTO.ValueDate != null && !this._postingPeriodAppService.EvaluateValueDateValidity((DateTime)bankToBankRequestDTO.ValueDate, bankToBankRequestDTO.ValueDateOverridePermitted, serviceHeader))
                {
                    throw new ArgumentOutOfRangeException("ValueDate", "Sorry, but value date is out of range!");
                }
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequest entityBankToBankRequest = await this._bankToBankRequestRepository.GetAsync(bankToBankRequestDTO.Id, serviceHeader);
                    // Returns false for a missing request or one not in PendingMatch with
                    // RecordStatus Awaiting, so requests already reconciled, matched or posted are
                    // left untouched.
                    if (entityBankToBankRequest == null || entityBankToBankRequest.Status != (Byte)BankToBankRequestStatus.PendingMatch || entityBankToBankRequest.RecordStatus != (Byte)RecordStatus.Awaiting)
                    {
                        result = false;
                    }
                    else
                    {
                        // Branch and ledger account are replaced only by non-empty values, so a
                        // DTO without them keeps the stored ones; the value date is overwritten
                        // unconditionally, including with null.
                        if (bankToBankRequestDTO.BranchId != null && bankToBankRequestDTO.BranchId != Guid.Empty)
                        {
                            entityBankToBankRequest.BranchId = bankToBankRequestDTO.BranchId;
                        }
                        if (bankToBankRequestDTO.ChartOfAccountId != null && bankToBankRequestDTO.ChartOfAccountId != Guid.Empty)
                        {
                            entityBankToBankRequest.ChartOfAccountId = bankToBankRequestDTO.ChartOfAccountId;
                        }
                        entityBankToBankRequest.ValueDate = bankToBankRequestDTO.ValueDate;
                        entityBankToBankRequest.Status = (Byte)BankToBankRequestStatus.PendingVerification;
                        entityBankToBankRequest.RecordStatus = (Byte)RecordStatus.Awaiting;
                        // The save is synchronous inside this async method, and zero changed rows
                        // still return true.
                        result = dbContextScope.SaveChanges(serviceHeader) >= 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Records an audit decision on a request. Returns false for a null DTO, an option value
        /// that is not a defined BankToBankRequestAuthOption, a missing request or one still in
        /// PendingMatch. Authorize sets RecordStatus Active and Reject sets Inactive; both stamp
        /// the DTO's remarks, the caller's user name and the current local time, and neither
        /// changes the Status byte.
        /// </summary>
        public async Task<Boolean> AuditBankToBankRequestReconciliationAsync(BankToBankRequestDTO bankToBankRequestDTO, Int32 requestAuthOption, ServiceHeader serviceHeader)
        {
            bool result;
            if (bankToBankRequestDTO == null || !Enum.IsDefined(typeof(BankToBankRequestAuthOption), requestAuthOption))
            {
                result = false;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequest entityBankToBankRequest = await this._bankToBankRequestRepository.GetAsync(bankToBankRequestDTO.Id, serviceHeader);
                    // Any status other than PendingMatch can be audited, including Posted and
                    // ExceptionRaised.
                    if (entityBankToBankRequest == null || entityBankToBankRequest.Status == (Byte)BankToBankRequestStatus.PendingMatch)
                    {
                        result = false;
                    }
                    else
                    {
                        BankToBankRequestAuthOption bankToBankRequestAuthOption = (BankToBankRequestAuthOption)requestAuthOption;
                        switch (bankToBankRequestAuthOption)
                        {
                            case BankToBankRequestAuthOption.Authorize:
                                {
                                    entityBankToBankRequest.RecordStatus = (Byte)RecordStatus.Active;
                                    entityBankToBankRequest.AuditRemarks = bankToBankRequestDTO.AuditRemarks;
                                    entityBankToBankRequest.AuditedBy = serviceHeader.ApplicationUserName;
                                    entityBankToBankRequest.AuditedDate = DateTime.Now;
                                    break;
                                }
                            case BankToBankRequestAuthOption.Reject:
                                {
                                    entityBankToBankRequest.RecordStatus = (Byte)RecordStatus.Inactive;
                                    entityBankToBankRequest.AuditRemarks = bankToBankRequestDTO.AuditRemarks;
                                    entityBankToBankRequest.AuditedBy = serviceHeader.ApplicationUserName;
                                    entityBankToBankRequest.AuditedDate = DateTime.Now;
                                    break;
                                }

                        }
                        // Success needs at least one saved row; only a saved authorization
                        // notifies the broker, and it passes the caller's DTO rather than a fresh
                        // projection.
                        int savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                        bool saved = savedCount > 0;
                        result = saved;
                        if (saved && requestAuthOption == (Int32)BankToBankRequestAuthOption.Authorize)
                        {
                            this._brokerService.ProcessBankToBankRequests(DMLCommand.Create, serviceHeader, new List<BankToBankRequestDTO> { bankToBankRequestDTO }.ToArray());
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns every request as DTOs, or null rather than an empty list when there are none.
        /// </summary>
        public async Task<List<BankToBankRequestDTO>> FindBankToBankRequestsAsync(ServiceHeader serviceHeader)
        {
            List<BankToBankRequestDTO> result;
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                List<BankToBankRequest> list = await this._bankToBankRequestRepository.GetAllAsync(serviceHeader);
                if (list != null && list.Any<BankToBankRequest>())
                {
                    result = list.ProjectedAsCollection<BankToBankRequestDTO>();
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Pages requests by status, date range, text and filter, sorted by SequentialId with the
        /// repository's boolean sort flag set to true. The page and the total matching count are
        /// copied into a DTO page; a null repository result gives null.
        /// </summary>
        public async Task<PageCollectionInfo<BankToBankRequestDTO>> FindBankToBankRequestsAsync(Int32 status, DateTime startDate, DateTime endDate, String text, Int32 bankToBankRequestFilter, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<BankToBankRequestDTO> result;
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<BankToBankRequest> bankToBankRequestSpecification = BankToBankRequestSpecifications.BankToBankRequestWithStatus(status, startDate, endDate, text, bankToBankRequestFilter);
                List<String> sortCollection = new List<string> { "SequentialId" };
                // Page index and size go to the repository unchanged, and the empty expression
                // array passes no include expressions.
                PageCollectionInfo<BankToBankRequest> pagedCollectionInfo = await this._bankToBankRequestRepository.AllMatchingPagedAsync(bankToBankRequestSpecification, pageIndex, pageSize, sortCollection, true, serviceHeader, new System.Linq.Expressions.Expression<Func<BankToBankRequest, Object>>[0]);
                if (pagedCollectionInfo != null)
                {
                    List<BankToBankRequestDTO> bankToBankRequestDTOCollection = pagedCollectionInfo.PageCollection.ProjectedAsCollection<BankToBankRequestDTO>();
                    Int32 itemsCount = pagedCollectionInfo.ItemsCount;
                    result = new PageCollectionInfo<BankToBankRequestDTO> { PageCollection = bankToBankRequestDTOCollection, ItemsCount = itemsCount };
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the request through the BankToBankRequestQueryableDTO projection and maps that to
        /// BankToBankRequestDTO. An empty Id returns null without opening a scope, and a missing
        /// row also gives null.
        /// </summary>
        public async Task<BankToBankRequestDTO> FindBankToBankRequestAsync(Guid bankToBankRequestId, ServiceHeader serviceHeader)
        {
            BankToBankRequestDTO result;
            if (bankToBankRequestId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequestQueryableDTO bankToBankRequestQueryableDTO = await this._bankToBankRequestRepository.GetAsync<BankToBankRequestQueryableDTO>(bankToBankRequestId, serviceHeader);
                    result = ((bankToBankRequestQueryableDTO != null) ? bankToBankRequestQueryableDTO.ProjectedAs<BankToBankRequestDTO>() : null);
                }
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Same paging as the status overload, with the record status added to the specification.
        /// </summary>
        public async Task<PageCollectionInfo<BankToBankRequestDTO>> FindBankToBankRequestsAsync(Int32 status, Int32 recordStatus, DateTime startDate, DateTime endDate, String text, Int32 bankToBankRequestFilter, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<BankToBankRequestDTO> result;
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<BankToBankRequest> bankToBankRequestSpecification = BankToBankRequestSpecifications.BankToBankRequestWithStatusAndRecordStatus(status, recordStatus, startDate, endDate, text, bankToBankRequestFilter);
                List<String> sortCollection = new List<string> { "SequentialId" };
                PageCollectionInfo<BankToBankRequest> pagedCollectionInfo = await this._bankToBankRequestRepository.AllMatchingPagedAsync(bankToBankRequestSpecification, pageIndex, pageSize, sortCollection, true, serviceHeader, new System.Linq.Expressions.Expression<Func<BankToBankRequest, Object>>[0]);
                if (pagedCollectionInfo != null)
                {
                    List<BankToBankRequestDTO> bankToBankRequestDTOCollection = pagedCollectionInfo.PageCollection.ProjectedAsCollection<BankToBankRequestDTO>();
                    Int32 itemsCount = pagedCollectionInfo.ItemsCount;
                    result = new PageCollectionInfo<BankToBankRequestDTO> { PageCollection = bankToBankRequestDTOCollection, ItemsCount = itemsCount };
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Same paging as the other overloads, built from date range, text and filter without any
        /// status argument.
        /// </summary>
        public async Task<PageCollectionInfo<BankToBankRequestDTO>> FindBankToBankRequestsAsync(DateTime startDate, DateTime endDate, String text, Int32 bankToBankRequestFilter, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<BankToBankRequestDTO> result;
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<BankToBankRequest> bankToBankRequestSpecification = BankToBankRequestSpecifications.BankToBankRequestWithDateRangeAndFullText(startDate, endDate, text, bankToBankRequestFilter);
                List<String> sortCollection = new List<string> { "SequentialId" };
                PageCollectionInfo<BankToBankRequest> pagedCollectionInfo = await this._bankToBankRequestRepository.AllMatchingPagedAsync(bankToBankRequestSpecification, pageIndex, pageSize, sortCollection, true, serviceHeader, new System.Linq.Expressions.Expression<Func<BankToBankRequest, Object>>[0]);
                if (pagedCollectionInfo != null)
                {
                    List<BankToBankRequestDTO> bankToBankRequestDTOCollection = pagedCollectionInfo.PageCollection.ProjectedAsCollection<BankToBankRequestDTO>();
                    Int32 itemsCount = pagedCollectionInfo.ItemsCount;
                    result = new PageCollectionInfo<BankToBankRequestDTO> { PageCollection = bankToBankRequestDTOCollection, ItemsCount = itemsCount };
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Posts a request to the ledger. It first flips the request to Posted, which fails with
        /// false unless the request is PendingReconciliation or PendingVerification, then re-reads
        /// it and builds journals from its entries. Later failures move the Posted request to
        /// ExceptionRaised with a message, from which UnPostBankToBankRequestAsync can return it to
        /// PendingVerification for another attempt.
        /// </summary>
        public async Task<Boolean> PostBankToBankRequestAsync(Guid bankToBankRequestId, Int32 moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (await this.MarkBankToBankRequestPostedAsync(bankToBankRequestId, serviceHeader))
            {
                // The re-read confirms the Posted status persisted before any journal is built; a
                // missing row or another status gives false.
                BankToBankRequestDTO bankToBankRequestDTO = await this.FindBankToBankRequestAsync(bankToBankRequestId, serviceHeader);
                Boolean posted;
                if (bankToBankRequestDTO == null || bankToBankRequestDTO.Status != (Int32)BankToBankRequestStatus.Posted)
                {
                    posted = result;
                }
                else
                {
                    // A missing debit ledger account marks the request ExceptionRaised with that
                    // reason, and the method returns whether the marking was saved.
                    if (bankToBankRequestDTO.ChartOfAccountId == null || bankToBankRequestDTO.ChartOfAccountId == Guid.Empty)
                    {
                        return this.MarkBankToBankRequestExceptionRaised(bankToBankRequestId, "Invalid Debit G/L Account Identifier", serviceHeader);
                    }
                    // Journals are placed in the cached current posting period; with none, the
                    // request is marked ExceptionRaised, result takes the marking's outcome and no
                    // journal is built.
                    PostingPeriodDTO postingPeriodDTO = this._postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                    if (postingPeriodDTO == null)
                    {
                        result = this.MarkBankToBankRequestExceptionRaised(bankToBankRequestId, "Invalid Posting Period", serviceHeader);
                    }
                    else
                    {
                        // Holds the income journals made for loan entries apportioned to charges
                        // or to all outstanding liability, followed by the primary journal.
                        List<Journal> journals = new List<Journal>();
                        List<BankToBankRequestEntryDTO> bankToBankRequestEntryDTOs = await this.FindBankToBankRequestEntriesByBankToBankRequestIdAsync(bankToBankRequestId, serviceHeader);
                        // If the entries are missing, the branch is missing, or the entries no
                        // longer sum to PaymentAmount, no journal is built. The request is then
                        // marked ExceptionRaised and the method returns false.
                        if (bankToBankRequestEntryDTOs != null && bankToBankRequestDTO.BranchId != null && bankToBankRequestDTO.BranchId != Guid.Empty && (bankToBankRequestDTO.PaymentAmount == bankToBankRequestEntryDTOs.Sum((BankToBankRequestEntryDTO x) => x.ApportionedAmount)))
                        {
                            // When the request was audited, the auditor's name replaces the user
                            // name on the shared serviceHeader, so the journals and later saves in
                            // this call receive a header carrying that name.
                            serviceHeader.ApplicationUserName = (bankToBankRequestDTO.AuditedBy ?? serviceHeader.ApplicationUserName);
                            String reference = bankToBankRequestDTO.DocumentReferenceNumber;
                            String primaryDescription = EnumHelper.GetDescription(SystemTransactionCode.BankToBankRequestPosting);
                            String secondaryDescription = bankToBankRequestDTO.TransactionReferenceCode;
                            // The primary journal carries the full PaymentAmount in the request's
                            // branch, keyed to the request Id, with the request's value date.
                            Journal primaryJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, (Guid)bankToBankRequestDTO.BranchId, bankToBankRequestDTO.Id, bankToBankRequestDTO.PaymentAmount, primaryDescription, secondaryDescription, reference, moduleNavigationItemCode, (Int32)SystemTransactionCode.BankToBankRequestPosting, bankToBankRequestDTO.ValueDate, serviceHeader);
                            // The request's ledger account is debited once for the whole payment
                            // as a negated amount; the entries below add positive amounts drawn
                            // from each entry's ApportionedAmount to the same journal.
                            this._journalEntryPostingService.PerformSingleEntry(primaryJournal, (Guid)bankToBankRequestDTO.ChartOfAccountId, bankToBankRequestDTO.PaymentAmount * Decimal.MinusOne, null, null);
                            foreach (BankToBankRequestEntryDTO bankToBankRequestEntryDTO in bankToBankRequestEntryDTOs)
                            {
                                // Each entry starts with its own ApportionedAmount to distribute.
                                Decimal apportionedAmountBalanceRemaining = bankToBankRequestEntryDTO.ApportionedAmount;
                                String postingRemarks = bankToBankRequestEntryDTO.Remarks;
                                // A loan repayment mode description is appended after ">", so
                                // remarks "A" with mode "B" become "A>B".
                                if (!String.IsNullOrWhiteSpace(bankToBankRequestEntryDTO.LoanRepaymentModeDescription))
                                {
                                    postingRemarks = postingRemarks + ">" + bankToBankRequestEntryDTO.LoanRepaymentModeDescription;
                                }
                                // The stored byte is cast to the enum; a value matching neither
                                // case posts nothing for that entry.
                                ApportionTo entryApportionTo = (ApportionTo)bankToBankRequestEntryDTO.ApportionTo;
                                switch (entryApportionTo)
                                {
                                    case ApportionTo.CustomerAccount:
                                        {
                                            // An entry without a customer account Id is rejected
                                            // instead of posted, and no credit is made for it.
                                            if (bankToBankRequestEntryDTO.CustomerAccountId != null && bankToBankRequestEntryDTO.CustomerAccountId != Guid.Empty)
                                            {
                                                // The account is passed in one-element lists to the
                                                // product and balance lookups, and the code then
                                                // reads its product code, ledger account Ids and
                                                // balances from that same DTO.
                                                CustomerAccountDTO customerAccountDTO = this._customerAccountAppService.FindCustomerAccountDTO((Guid)bankToBankRequestEntryDTO.CustomerAccountId, serviceHeader);
                                                this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO>
                                                {
                                                    customerAccountDTO
                                                }, serviceHeader, true);
                                                // Loan accounts split the amount by component, FOSA
                                                // and clearing accounts take the whole amount, and
                                                // any other product code receives no credit.
                                                ProductCode productCode = (ProductCode)customerAccountDTO.CustomerAccountTypeProductCode;
                                                switch (productCode)
                                                {
                                                    case ProductCode.LoanAccount:
                                                        {
                                                            // Holds what is left after the chosen component and
                                                            // stays 0 for a component value not handled below,
                                                            // in which case nothing is posted as excess.
                                                            Decimal apportionedAmountBalance = 0m;
                                                            this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO>
                                                            {
                                                                customerAccountDTO
                                                            }, serviceHeader, null);
                                                            // The entry's component byte selects how much of the
                                                            // loan each part receives.
                                                            ApportionedComponent apportionedComponent = (ApportionedComponent)bankToBankRequestEntryDTO.ApportionedComponent;
                                                            switch (apportionedComponent)
                                                            {
                                                                case ApportionedComponent.ClearPreferredLiability:
                                                                    {
                                                                        // The code treats a negative balance as owed and
                                                                        // floors the negated balance at zero. Example:
                                                                        // PrincipalBalance -800 with 1000 to apportion
                                                                        // credits 800 to principal and leaves 200 excess;
                                                                        // PrincipalBalance 50 credits 0 and leaves all 1000.
                                                                        Decimal apportionedAmountPreferred = customerAccountDTO.PrincipalBalance;
                                                                        Decimal limitPreferred = (apportionedAmountPreferred * Decimal.MinusOne > 0m) ? (apportionedAmountPreferred * Decimal.MinusOne) : 0m;
                                                                        limitPreferred = Math.Min(limitPreferred, apportionedAmountBalanceRemaining);
                                                                        this._journalEntryPostingService.PerformSingleEntry(primaryJournal, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, limitPreferred, null, postingRemarks);
                                                                        apportionedAmountBalance = apportionedAmountBalanceRemaining - limitPreferred;
                                                                        break;
                                                                    }
                                                                case ApportionedComponent.CompensateOutstandingCharges:
                                                                    {
                                                                        // Interest uses the same rule: InterestBalance -150
                                                                        // with 1000 to apportion credits 150 to interest
                                                                        // receivable and leaves 850. A separate income
                                                                        // journal for those 150 then gets a double entry
                                                                        // between the interest received and interest charged
                                                                        // accounts and is saved with the rest.
                                                                        Decimal apportionedAmountCharges = customerAccountDTO.InterestBalance;
                                                                        Decimal limitCharges = (apportionedAmountCharges * Decimal.MinusOne > 0m) ? (apportionedAmountCharges * Decimal.MinusOne) : 0m;
                                                                        limitCharges = Math.Min(limitCharges, apportionedAmountBalanceRemaining);
                                                                        this._journalEntryPostingService.PerformSingleEntry(primaryJournal, customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, customerAccountDTO.Id, limitCharges, null, postingRemarks);
                                                                        Journal incomeJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, customerAccountDTO.BranchId, bankToBankRequestDTO.Id, limitCharges, primaryDescription, secondaryDescription, String.Format("{0}>Interest Received", reference), moduleNavigationItemCode, (Int32)SystemTransactionCode.BankToBankRequestPosting, bankToBankRequestDTO.ValueDate, serviceHeader, 0, true);
                                                                        this._journalEntryPostingService.PerformDoubleEntry(incomeJournal, customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId, customerAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId, customerAccountDTO, 1, null, null, null);
                                                                        journals.Add(incomeJournal);
                                                                        apportionedAmountBalance = apportionedAmountBalanceRemaining - limitCharges;
                                                                        break;
                                                                    }
                                                                case ApportionedComponent.AllOutstandingLiability:
                                                                    {
                                                                        // The order is penalties, then interest, then
                                                                        // principal, each capped by what remains. Example
                                                                        // with 1000: penalty -100, interest -200 and
                                                                        // principal -500 credit 100, 200 and 500 and leave
                                                                        // 200; penalty -700 and interest -600 credit 700,
                                                                        // then min(600, 300) = 300, then min(500, 0) = 0.
                                                                        Decimal apportionedAmountPreferred = customerAccountDTO.PrincipalBalance;
                                                                        Decimal apportionedAmountCharges = customerAccountDTO.InterestBalance;
                                                                        Decimal limitPreferred = (apportionedAmountPreferred * Decimal.MinusOne > 0m) ? (apportionedAmountPreferred * Decimal.MinusOne) : 0m;
                                                                        Decimal limitCharges = (apportionedAmountCharges * Decimal.MinusOne > 0m) ? (apportionedAmountCharges * Decimal.MinusOne) : 0m;
                                                                        // Penalties count only when the product has a
                                                                        // penalty receivable ledger account; otherwise
                                                                        // limitPenalties is 0 and no penalty entry is
                                                                        // posted.
                                                                        Decimal limitPenalties = ((customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId != null) && (customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId != Guid.Empty)) ? ((customerAccountDTO.PenaltyBalance * Decimal.MinusOne > 0m) ? (customerAccountDTO.PenaltyBalance * Decimal.MinusOne) : 0m) : 0m;
                                                                        Decimal apportionedAmountPenalties = Math.Min(limitPenalties, apportionedAmountBalanceRemaining);
                                                                        Decimal apportionedAmountInterests = Math.Min(limitCharges, apportionedAmountBalanceRemaining - apportionedAmountPenalties);
                                                                        Decimal apportionedAmountPrinciples = Math.Min(limitPreferred, apportionedAmountBalanceRemaining - (apportionedAmountInterests + apportionedAmountPenalties));
                                                                        if (customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId != null && customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId != Guid.Empty)
                                                                        {
                                                                            this._journalEntryPostingService.PerformSingleEntry(primaryJournal, (Guid)customerAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId, customerAccountDTO.Id, apportionedAmountPenalties, null, postingRemarks);
                                                                        }
                                                                        // The interest credit and its income journal are
                                                                        // made even when the interest share is 0.
                                                                        this._journalEntryPostingService.PerformSingleEntry(primaryJournal, customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, customerAccountDTO.Id, apportionedAmountInterests, null, postingRemarks);
                                                                        Journal incomeJournal = JournalFactory.CreateJournal(null, postingPeriodDTO.Id, customerAccountDTO.BranchId, bankToBankRequestDTO.Id, apportionedAmountInterests, primaryDescription, secondaryDescription, String.Format("{0}>Interest Received", reference), moduleNavigationItemCode, (Int32)SystemTransactionCode.BankToBankRequestPosting, bankToBankRequestDTO.ValueDate, serviceHeader, 0, true);
                                                                        this._journalEntryPostingService.PerformDoubleEntry(incomeJournal, customerAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId, customerAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId, customerAccountDTO, 1, null, null, null);
                                                                        journals.Add(incomeJournal);
                                                                        this._journalEntryPostingService.PerformSingleEntry(primaryJournal, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, apportionedAmountPrinciples, null, postingRemarks);
                                                                        apportionedAmountBalance = apportionedAmountBalanceRemaining - (apportionedAmountInterests + apportionedAmountPenalties + apportionedAmountPrinciples);
                                                                        break;
                                                                    }
                                                            }
                                                            // Any amount left over the loan's owed parts is
                                                            // credited to another account of the same customer:
                                                            // a FOSA account, preferring one whose product is
                                                            // the default, else the first clearing account, else
                                                            // the loan account itself. The credit sits in
                                                            // finally, so it is made even if the lookup throws,
                                                            // and the exception still propagates afterwards.
                                                            if (apportionedAmountBalance > 0m)
                                                            {
                                                                // Stays null unless a FOSA or clearing account is
                                                                // found; null sends the excess back to the loan
                                                                // account.
                                                                CustomerAccountDTO returnCustomerAccountDTOToSource = null;
                                                                try
                                                                {
                                                                    // FOSA and clearing accounts are fetched in one
                                                                    // call; the filters below then prefer FOSA.
                                                                    List<CustomerAccountDTO> customerResourceCollection = this._customerAccountAppService.FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(customerAccountDTO.CustomerId, new Int32[]
                                                                    {
                                                                        (Int32)ProductCode.FosaAccount,
                                                                        (Int32)ProductCode.ClearingAccount
                                                                    }, serviceHeader);
                                                                    if (customerResourceCollection != null && customerResourceCollection.Any<CustomerAccountDTO>())
                                                                    {
                                                                        // Product descriptions are fetched for all
                                                                        // candidates before
                                                                        // CustomerAccountTypeTargetProductIsDefault and the
                                                                        // ledger account Ids are read from them.
                                                                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(customerResourceCollection, serviceHeader, true);
                                                                        IEnumerable<CustomerAccountDTO> fosaAccountDTOCollection = from x in customerResourceCollection
                                                                                                                                   where x.CustomerAccountTypeProductCode == (Int32)ProductCode.FosaAccount
                                                                                                                                   select x;
                                                                        if (fosaAccountDTOCollection != null && fosaAccountDTOCollection.Any<CustomerAccountDTO>())
                                                                        {
                                                                            if (fosaAccountDTOCollection.Any((CustomerAccountDTO x) => x.CustomerAccountTypeTargetProductIsDefault))
                                                                            {
                                                                                returnCustomerAccountDTOToSource = (from x in fosaAccountDTOCollection
                                                                                                                    where x.CustomerAccountTypeTargetProductIsDefault
                                                                                                                    select x).FirstOrDefault<CustomerAccountDTO>();
                                                                            }
                                                                            else
                                                                            {
                                                                                returnCustomerAccountDTOToSource = fosaAccountDTOCollection.FirstOrDefault<CustomerAccountDTO>();
                                                                            }
                                                                        }
                                                                        else
                                                                        {
                                                                            // Clearing accounts are considered only when the
                                                                            // customer has no FOSA account at all.
                                                                            IEnumerable<CustomerAccountDTO> clearingAccountDTOCollection = from x in customerResourceCollection
                                                                                                                                           where x.CustomerAccountTypeProductCode == (Int32)ProductCode.ClearingAccount
                                                                                                                                           select x;
                                                                            if (clearingAccountDTOCollection != null && clearingAccountDTOCollection.Any<CustomerAccountDTO>())
                                                                            {
                                                                                returnCustomerAccountDTOToSource = clearingAccountDTOCollection.FirstOrDefault<CustomerAccountDTO>();
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                finally
                                                                {
                                                                    if (returnCustomerAccountDTOToSource != null)
                                                                    {
                                                                        // The excess remark reads "Excess - " followed by
                                                                        // the document reference and the transaction
                                                                        // reference, with nulls shown as empty.
                                                                        this._journalEntryPostingService.PerformSingleEntry(primaryJournal, returnCustomerAccountDTOToSource.CustomerAccountTypeTargetProductChartOfAccountId, returnCustomerAccountDTOToSource.Id, apportionedAmountBalance, null, String.Format("Excess - {0} - {1}", bankToBankRequestDTO.DocumentReferenceNumber ?? "", bankToBankRequestDTO.TransactionReferenceCode ?? ""));
                                                                    }
                                                                    else
                                                                    {
                                                                        this._journalEntryPostingService.PerformSingleEntry(primaryJournal, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, apportionedAmountBalance, null, String.Format("Excess - {0} - {1}", bankToBankRequestDTO.DocumentReferenceNumber ?? "", bankToBankRequestDTO.TransactionReferenceCode ?? ""));
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    case ProductCode.FosaAccount:
                                                        {
                                                            // FOSA and clearing accounts receive the entry's
                                                            // full amount on their product's ledger account.
                                                            this._journalEntryPostingService.PerformSingleEntry(primaryJournal, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, apportionedAmountBalanceRemaining, null, postingRemarks);
                                                            break;
                                                        }
                                                    case ProductCode.ClearingAccount:
                                                        {
                                                            this._journalEntryPostingService.PerformSingleEntry(primaryJournal, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.Id, apportionedAmountBalanceRemaining, null, postingRemarks);
                                                            break;
                                                        }
                                                }
                                            }
                                            else
                                            {
                                                // This flips the Pending entry to Rejected. The
                                                // outcome overwrites result, and a later successful
                                                // bulk save can overwrite it again.
                                                result = await this.MarkBankToBankRequestEntryRejectedAsync(bankToBankRequestEntryDTO.Id, "Invalid Credit Customer Account Identifier", serviceHeader);
                                            }
                                            break;
                                        }
                                    // Ledger-account entries credit the entry's own
                                    // ChartOfAccountId in full, with no customer account; an entry
                                    // lacking one is rejected.
                                    case ApportionTo.InstitutionalGeneralLedgerAccount:
                                        {
                                            if (bankToBankRequestEntryDTO.ChartOfAccountId != null && bankToBankRequestEntryDTO.ChartOfAccountId != Guid.Empty)
                                            {
                                                this._journalEntryPostingService.PerformSingleEntry(primaryJournal, (Guid)bankToBankRequestEntryDTO.ChartOfAccountId, apportionedAmountBalanceRemaining, null, postingRemarks);
                                            }
                                            else
                                            {
                                                result = await this.MarkBankToBankRequestEntryRejectedAsync(bankToBankRequestEntryDTO.Id, "Invalid Credit G/L Account Identifier", serviceHeader);
                                            }
                                            break;
                                        }


                                }
                            }
                            // The primary journal is added after any income journals, so it is
                            // last in the list handed to the bulk save.
                            journals.Add(primaryJournal);
                        }
                        else
                        {
                            // The marking's return value is ignored here, and journals stays
                            // empty, so the bulk save below is skipped.
                            this.MarkBankToBankRequestExceptionRaised(bankToBankRequestId, "Invalid Apportionment Entries", serviceHeader);
                        }
                        // journals holds items only when the apportionment check above passed.
                        if (journals.Any<Journal>())
                        {

                            // The result is decided inside the bulk-save callback. It is true only
                            // when rows were copied, whether or not an exception was also
                            // reported. On success every pending entry of the request is marked
                            // Posted in one save.
                            this._journalEntryPostingService.BulkSave(serviceHeader, delegate (BulkCopyWrapper cb)
                            {
                                // A bulk-copy failure moves the request to ExceptionRaised with
                                // the copier's message, and its entries stay Pending.
                                bool exceptionRaised = cb.ExceptionRaised;
                                if (exceptionRaised)
                                {
                                    this.MarkBankToBankRequestExceptionRaised(bankToBankRequestId, cb.ExceptionMessage, serviceHeader);
                                }
                                else
                                {
                                    // On success only entries still Pending become Posted, so
                                    // entries rejected earlier in this call stay Rejected.
                                    using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                                    {
                                        foreach (BankToBankRequestEntryDTO item in bankToBankRequestEntryDTOs)
                                        {
                                            // Entries are loaded synchronously by Id inside the
                                            // callback's own writable scope.
                                            BankToBankRequestEntry entityBankToBankRequestEntry = this._bankToBankRequestEntryRepository.Get(item.Id, serviceHeader);
                                            if (entityBankToBankRequestEntry != null && entityBankToBankRequestEntry.Status == (Byte)BankToBankRequestEntryStatus.Pending)
                                            {
                                                entityBankToBankRequestEntry.Status = (Byte)BankToBankRequestEntryStatus.Posted;
                                            }
                                        }
                                        // One save marks all the Pending entries Posted; its count
                                        // does not affect the result.
                                        dbContextScope.SaveChanges(serviceHeader);
                                    }
                                }
                                result = cb.RowCount > 0;
                            }, journals);
                        }
                    }
                    // posted takes result as it stands once BulkSave returns.
                    posted = result;
                }
                return posted;
            }
            return result;
        }

        /// <summary>
        /// Returns a request from ExceptionRaised to PendingVerification and clears its message, so
        /// posting can run again. An empty Id, a missing row or any other status gives false and
        /// changes nothing; journals are not touched here.
        /// </summary>
        public async Task<bool> UnPostBankToBankRequestAsync(Guid bankToBankRequestId, ServiceHeader serviceHeader)
        {
            bool result;
            if (bankToBankRequestId == Guid.Empty)
            {
                result = false;
            }
            else
            {
                bool unposted = false;
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequest entityBankToBankRequest = await this._bankToBankRequestRepository.GetAsync(bankToBankRequestId, serviceHeader);
                    // A request that posted successfully stays Posted and cannot be unposted
                    // through this method.
                    if (entityBankToBankRequest != null && entityBankToBankRequest.Status == (Byte)BankToBankRequestStatus.ExceptionRaised)
                    {
                        entityBankToBankRequest.Status = (Byte)BankToBankRequestStatus.PendingVerification;
                        entityBankToBankRequest.ExceptionMessage = null;
                        Int32 savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                        unposted = savedCount > 0;
                    }
                }
                if (unposted)
                {
                    // The broker receives a DTO carrying only the Id.
                    BankToBankRequestDTO bankToBankRequestDTO = new BankToBankRequestDTO
                    {
                        Id = bankToBankRequestId
                    };
                    this._brokerService.ProcessBankToBankRequests(DMLCommand.Create, serviceHeader, new List<BankToBankRequestDTO> { bankToBankRequestDTO }.ToArray());
                }
                result = unposted;
            }
            return result;
        }

        /// <summary>
        /// Adds one entry to an existing request. Returns null for a null DTO or a request Id that
        /// is not stored. The new entry is set to Pending, and only the field matching ApportionTo
        /// is kept: customer-account entries lose ChartOfAccountId and ledger-account entries lose
        /// CustomerAccountId, while any other ApportionTo value keeps both.
        /// </summary>
        public async Task<BankToBankRequestEntryDTO> AddNewBankToBankRequestEntryAsync(BankToBankRequestEntryDTO bankToBankRequestEntryDTO, ServiceHeader serviceHeader)
        {
            BankToBankRequestEntryDTO result;
            if (bankToBankRequestEntryDTO == null)
            {
                result = null;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    // The parent request must exist; its Id comes from the entry DTO.
                    BankToBankRequest entityBankToBankRequest = await this._bankToBankRequestRepository.GetAsync(bankToBankRequestEntryDTO.BankToBankRequestId, serviceHeader);
                    if (entityBankToBankRequest != null)
                    {
                        BankToBankRequestEntry entityBankToBankRequestEntry = BankToBankRequestEntryFactory.CreateBankToBankRequestEntry(bankToBankRequestEntryDTO.BankToBankRequestId, bankToBankRequestEntryDTO.CustomerAccountId, bankToBankRequestEntryDTO.ChartOfAccountId, bankToBankRequestEntryDTO.LoanRepaymentModeId, bankToBankRequestEntryDTO.ApportionTo, bankToBankRequestEntryDTO.ApportionedComponent, bankToBankRequestEntryDTO.ApportionedAmount, bankToBankRequestEntryDTO.Remarks);
                        entityBankToBankRequestEntry.Status = (Byte)BankToBankRequestEntryStatus.Pending;
                        ApportionTo apportionedTo = (ApportionTo)entityBankToBankRequestEntry.ApportionTo;
                        switch (apportionedTo)
                        {
                            case ApportionTo.CustomerAccount:
                                {
                                    entityBankToBankRequestEntry.ChartOfAccountId = null;
                                    break;
                                }
                            case ApportionTo.InstitutionalGeneralLedgerAccount:
                                {
                                    entityBankToBankRequestEntry.CustomerAccountId = null;
                                    break;
                                }
                        }
                        this._bankToBankRequestEntryRepository.Add(entityBankToBankRequestEntry, serviceHeader);
                        // The saved count is not checked; the result is projected from the entity
                        // as it stands after the save.
                        await dbContextScope.SaveChangesAsync(serviceHeader);
                        result = entityBankToBankRequestEntry.ProjectedAs<BankToBankRequestEntryDTO>();
                        return result;
                    }
                }
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Adds all given entries under the supplied request Id in one save, using the same Pending
        /// status and field clearing as the single-entry method. The request itself is not looked
        /// up and amounts are not compared with PaymentAmount here. Returns false for a null or
        /// empty list, otherwise true once the save completes.
        /// </summary>
        public async Task<Boolean> AddNewBankToBankRequestEntriesAsync(Guid bankToBankRequestId, List<BankToBankRequestEntryDTO> bankToBankRequestEntryDTOs, ServiceHeader serviceHeader)
        {
            bool result;
            if (bankToBankRequestEntryDTOs == null || !bankToBankRequestEntryDTOs.Any<BankToBankRequestEntryDTO>())
            {
                result = false;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (BankToBankRequestEntryDTO bankToBankRequestEntryDTO in bankToBankRequestEntryDTOs)
                    {
                        BankToBankRequestEntry entityBankToBankRequestEntry = BankToBankRequestEntryFactory.CreateBankToBankRequestEntry(bankToBankRequestId, bankToBankRequestEntryDTO.CustomerAccountId, bankToBankRequestEntryDTO.ChartOfAccountId, bankToBankRequestEntryDTO.LoanRepaymentModeId, bankToBankRequestEntryDTO.ApportionTo, bankToBankRequestEntryDTO.ApportionedComponent, bankToBankRequestEntryDTO.ApportionedAmount, bankToBankRequestEntryDTO.Remarks);
                        entityBankToBankRequestEntry.Status = (Byte)BankToBankRequestEntryStatus.Pending;
                        ApportionTo apportionedTo = (ApportionTo)entityBankToBankRequestEntry.ApportionTo;
                        switch (apportionedTo)
                        {
                            case ApportionTo.CustomerAccount:
                                {
                                    entityBankToBankRequestEntry.ChartOfAccountId = null;
                                    break;
                                }
                            case ApportionTo.InstitutionalGeneralLedgerAccount:
                                {
                                    entityBankToBankRequestEntry.CustomerAccountId = null;
                                    break;
                                }
                        }
                        this._bankToBankRequestEntryRepository.Add(entityBankToBankRequestEntry, serviceHeader);
                    }
                    Int32 savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                    result = (savedCount >= 0);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the entry as a DTO, or null for an empty Id or a missing row; an empty Id opens
        /// no scope.
        /// </summary>
        public async Task<BankToBankRequestEntryDTO> FindBankToBankRequestEntryAsync(Guid bankToBankRequestEntryId, ServiceHeader serviceHeader)
        {
            BankToBankRequestEntryDTO result;
            if (bankToBankRequestEntryId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequestEntry bankToBankRequestEntry = await this._bankToBankRequestEntryRepository.GetAsync(bankToBankRequestEntryId, serviceHeader);
                    if (bankToBankRequestEntry != null)
                    {
                        result = bankToBankRequestEntry.ProjectedAs<BankToBankRequestEntryDTO>();
                    }
                    else
                    {
                        result = null;
                    }
                }
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Removes each listed entry found by Id in a single save, skipping empty Ids and entries
        /// no longer stored. An empty list still saves and returns true; a null list returns false.
        /// </summary>
        public async Task<Boolean> RemoveBankToBankRequestEntriesAsync(List<BankToBankRequestEntryDTO> bankToBankRequestEntryDTOs, ServiceHeader serviceHeader)
        {
            bool result;
            if (bankToBankRequestEntryDTOs == null)
            {
                result = false;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (BankToBankRequestEntryDTO bankToBankRequestEntryDTO in bankToBankRequestEntryDTOs)
                    {
                        if (bankToBankRequestEntryDTO.Id != Guid.Empty)
                        {
                            BankToBankRequestEntry entityBankToBankRequestEntry = await this._bankToBankRequestEntryRepository.GetAsync(bankToBankRequestEntryDTO.Id, serviceHeader);
                            if (entityBankToBankRequestEntry != null)
                            {
                                this._bankToBankRequestEntryRepository.Remove(entityBankToBankRequestEntry, serviceHeader);
                            }
                        }
                    }
                    result = (await dbContextScope.SaveChangesAsync(serviceHeader) >= 0);
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the whole entry set of a PendingMatch request: existing entries are removed and
        /// the given ones added, both in one save. Any other status throws
        /// InvalidOperationException naming the expected and the current status, and an unknown
        /// request returns false. An empty collection removes all entries and adds none.
        /// </summary>
        public async Task<Boolean> UpdateBankToBankRequestEntryCollectionAsync(Guid bankToBankRequestId, List<BankToBankRequestEntryDTO> bankToBankRequestEntryCollection, ServiceHeader serviceHeader)
        {
            bool result;
            if (bankToBankRequestEntryCollection == null)
            {
                result = false;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequest entityBankToBankRequest = await this._bankToBankRequestRepository.GetAsync(bankToBankRequestId, serviceHeader);
                    if (entityBankToBankRequest != null)
                    {
                        if (entityBankToBankRequest.Status != (Byte)BankToBankRequestStatus.PendingMatch)
                        {
                            throw new InvalidOperationException(String.Format("Sorry, but the status of the target must be '{0}' - the current status is '{1}'.", EnumHelper.GetDescription(BankToBankRequestStatus.PendingMatch), EnumHelper.GetDescription((BankToBankRequestStatus)entityBankToBankRequest.Status)));
                        }
                        // Existing entries are listed through the read-only finder, then each is
                        // loaded again by Id here before removal.
                        List<BankToBankRequestEntryDTO> bankToBankRequestEntryDTOCollection = await this.FindBankToBankRequestEntriesByBankToBankRequestIdAsync(entityBankToBankRequest.Id, serviceHeader);
                        if (bankToBankRequestEntryDTOCollection != null && bankToBankRequestEntryDTOCollection.Any<BankToBankRequestEntryDTO>())
                        {
                            foreach (BankToBankRequestEntryDTO removeBankToBankRequestEntryDTO in bankToBankRequestEntryDTOCollection)
                            {
                                BankToBankRequestEntry removeEntityBankToBankRequestEntry = await this._bankToBankRequestEntryRepository.GetAsync(removeBankToBankRequestEntryDTO.Id, serviceHeader);
                                if (removeEntityBankToBankRequestEntry != null)
                                {
                                    this._bankToBankRequestEntryRepository.Remove(removeEntityBankToBankRequestEntry, serviceHeader);
                                }
                            }
                        }
                        if (bankToBankRequestEntryCollection != null && bankToBankRequestEntryCollection.Any<BankToBankRequestEntryDTO>())
                        {
                            foreach (BankToBankRequestEntryDTO bankToBankRequestEntryDTO in bankToBankRequestEntryCollection)
                            {
                                // New entries follow the same rule as the add methods: Pending
                                // status, and the Id not matching ApportionTo is cleared.
                                BankToBankRequestEntry addEntityBankToBankRequestEntry = BankToBankRequestEntryFactory.CreateBankToBankRequestEntry(entityBankToBankRequest.Id, bankToBankRequestEntryDTO.CustomerAccountId, bankToBankRequestEntryDTO.ChartOfAccountId, bankToBankRequestEntryDTO.LoanRepaymentModeId, bankToBankRequestEntryDTO.ApportionTo, bankToBankRequestEntryDTO.ApportionedComponent, bankToBankRequestEntryDTO.ApportionedAmount, bankToBankRequestEntryDTO.Remarks);
                                addEntityBankToBankRequestEntry.Status = (Byte)BankToBankRequestEntryStatus.Pending;
                                ApportionTo apportionedTo = (ApportionTo)addEntityBankToBankRequestEntry.ApportionTo;
                                switch (apportionedTo)
                                {
                                    case ApportionTo.CustomerAccount:
                                        {
                                            addEntityBankToBankRequestEntry.ChartOfAccountId = null;
                                            break;
                                        }
                                    case ApportionTo.InstitutionalGeneralLedgerAccount:
                                        {
                                            addEntityBankToBankRequestEntry.CustomerAccountId = null;
                                            break;
                                        }
                                }
                                this._bankToBankRequestEntryRepository.Add(addEntityBankToBankRequestEntry, serviceHeader);
                            }
                        }
                        Int32 savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                        // A save writing no rows still returns true.
                        result = (savedCount >= 0);
                    }
                    else
                    {
                        result = false;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns all entries of a request, or null for an empty Id or when none exist; posting
        /// and the two-stage creation treat that null as no entries.
        /// </summary>
        public async Task<List<BankToBankRequestEntryDTO>> FindBankToBankRequestEntriesByBankToBankRequestIdAsync(Guid bankToBankRequestId, ServiceHeader serviceHeader)
        {
            List<BankToBankRequestEntryDTO> result;
            if (bankToBankRequestId != Guid.Empty)
            {
                using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    ISpecification<BankToBankRequestEntry> bankToBankRequestEntrySpecification = BankToBankRequestEntrySpecifications.BankToBankRequestEntryWithBankToBankRequestId(bankToBankRequestId);
                    List<BankToBankRequestEntry> bankToBankRequestEntryCollection = await this._bankToBankRequestEntryRepository.AllMatchingAsync(bankToBankRequestEntrySpecification, serviceHeader, new System.Linq.Expressions.Expression<Func<BankToBankRequestEntry, Object>>[0]);
                    if (bankToBankRequestEntryCollection != null && bankToBankRequestEntryCollection.Any<BankToBankRequestEntry>())
                    {
                        result = bankToBankRequestEntryCollection.ProjectedAsCollection<BankToBankRequestEntryDTO>();
                    }
                    else
                    {
                        result = null;
                    }
                }
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Besides the page, reports TotalApportioned from a SQL aggregate over the whole request,
        /// TotalShortage as PaymentAmount minus that total, and StatusEntries as matching count
        /// over all entries. Example: payment 1000, aggregate 900 and 3 of 4 entries matching the
        /// filter give TotalShortage 100 and "3/4".
        /// </summary>
        public async Task<PageCollectionInfo<BankToBankRequestEntryDTO>> FindBankToBankRequestEntriesByBankToBankRequestIdAsync(Guid bankToBankRequestId, Int32 status, String text, Int32 bankToBankRequestEntryFilter, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<BankToBankRequestEntryDTO> result;
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<BankToBankRequestEntry> bankToBankRequestEntrySpecification = BankToBankRequestEntrySpecifications.BankToBankRequestEntryWithBankToBankRequestId(bankToBankRequestId, status, text, bankToBankRequestEntryFilter);
                List<String> sortCollection = new List<string> { "SequentialId" };
                PageCollectionInfo<BankToBankRequestEntry> pagedCollectionInfo = await this._bankToBankRequestEntryRepository.AllMatchingPagedAsync(bankToBankRequestEntrySpecification, pageIndex, pageSize, sortCollection, true, serviceHeader, new System.Linq.Expressions.Expression<Func<BankToBankRequestEntry, Object>>[0]);
                if (pagedCollectionInfo != null)
                {
                    List<BankToBankRequestEntryDTO> bankToBankRequestEntryDTOCollection = pagedCollectionInfo.PageCollection.ProjectedAsCollection<BankToBankRequestEntryDTO>();
                    Int32 itemsCount = pagedCollectionInfo.ItemsCount;
                    // This count ignores status, text and filter, giving the denominator of
                    // StatusEntries.
                    Int32 bankToBankRequestEntryReferenceCount = this._bankToBankRequestEntryRepository.AllMatchingCount(BankToBankRequestEntrySpecifications.BankToBankRequestEntryWithBankToBankRequestId(bankToBankRequestId), serviceHeader);
                    // PaymentAmount is read from the first entry on the page, so an empty page
                    // uses 0 and reports the shortage as the negated aggregate.
                    Decimal bankToBankRequestPaymentAmount = bankToBankRequestEntryDTOCollection.Count != 0 ? bankToBankRequestEntryDTOCollection[0].BankToBankRequestPaymentAmount : 0m;
                    Decimal aggregateTotalApportioned = this._sqlCommandAppService.FindBankToBankRequestEntriesTotal(bankToBankRequestId, serviceHeader);
                    result = new PageCollectionInfo<BankToBankRequestEntryDTO>
                    {
                        PageCollection = bankToBankRequestEntryDTOCollection,
                        ItemsCount = itemsCount,
                        TotalApportioned = aggregateTotalApportioned,
                        TotalShortage = bankToBankRequestPaymentAmount - aggregateTotalApportioned,
                        StatusEntries = String.Format("{0}/{1}", itemsCount, bankToBankRequestEntryReferenceCount)
                    };
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }


        /// <summary>
        /// Selects up to pageSize requests matching the queueable specification for daysCap through
        /// the repository's random selection, sorted by SequentialId; unlike the paged finders it
        /// takes no page index.
        /// </summary>
        public async Task<PageCollectionInfo<BankToBankRequestDTO>> FindQueableBankToBankRequestsAsync(Int32 pageSize, Int32 daysCap, ServiceHeader serviceHeader)
        {
            PageCollectionInfo<BankToBankRequestDTO> result;
            using (this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                ISpecification<BankToBankRequest> bankToBankRequestSpecification = BankToBankRequestSpecifications.QueableBankToBankRequest(daysCap);
                List<String> sortCollection = new List<string> { "SequentialId" };
                PageCollectionInfo<BankToBankRequest> pagedCollectionInfo = await this._bankToBankRequestRepository.AllMatchingRandomAsync(bankToBankRequestSpecification, pageSize, sortCollection, true, serviceHeader, new System.Linq.Expressions.Expression<Func<BankToBankRequest, Object>>[0]);
                if (pagedCollectionInfo != null)
                {
                    List<BankToBankRequestDTO> bankToBankRequestDTOCollection = pagedCollectionInfo.PageCollection.ProjectedAsCollection<BankToBankRequestDTO>();
                    Int32 itemsCount = pagedCollectionInfo.ItemsCount;
                    result = new PageCollectionInfo<BankToBankRequestDTO>
                    {
                        PageCollection = bankToBankRequestDTOCollection,
                        ItemsCount = itemsCount
                    };
                }
                else
                {
                    result = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads a CSV from the configured upload directory and creates one request per usable row
        /// through the single-request path, auto-matching when asked. Returns false for a blank
        /// directory or file name, a path outside the directory, a missing file or a file with no
        /// usable rows. Requests are created only after the whole file has parsed, so a malformed
        /// row throws before any is saved.
        /// </summary>
        public async Task<Boolean> ParseBankToBankRequestsImportAsync(String fileName, Boolean autoMatch, ServiceHeader serviceHeader)
        {
            // The directory comes from the broker settings and is read before the arguments are
            // checked.
            String importPath = this._serviceBrokerConfigOptions.GetServiceBrokerSettings(serviceHeader).FileUploadDirectory;
            bool result;
            if (!String.IsNullOrWhiteSpace(importPath) && !String.IsNullOrWhiteSpace(fileName))
            {
                String filePath = Path.Combine(importPath, fileName);
                // Path.Combine returns the second argument when it is absolute, and a name like
                // "..\x.csv" climbs out of the directory; IsWithinDirectory rejects both before
                // the file is opened.
                if (IsWithinDirectory(importPath, filePath) && File.Exists(filePath))
                {
                    List<BankToBankRequestDTO> bankToBankRequestDTOCollection = new List<BankToBankRequestDTO>();
                    // Supplies the two-digit suffix of each system trace audit number.
                    Random randomGenerator = new Random();
                    using (StreamReader inputStreamReader = new StreamReader(filePath))
                    {
                        using (CsvReader csvReader = new CsvReader(inputStreamReader))
                        {
                            // The first line is read as a header and never becomes a request.
                            csvReader.ReadHeaderRecord();
                            while (csvReader.HasMoreRecords)
                            {
                                DataRecord dataRecord = csvReader.ReadDataRecord();
                                // Rows with fewer than two values are skipped silently, rows with
                                // exactly five are used, and any other count aborts the import
                                // with the record number.
                                if (dataRecord.Count > 1)
                                {
                                    if (dataRecord.Count == 5)
                                    {
                                        Decimal paymentAmount;
                                        // TryParse uses the current culture and leaves 0 on
                                        // failure, so an unparsable or non-positive amount skips
                                        // the row instead of failing the import.
                                        Decimal.TryParse(dataRecord[4], out paymentAmount);
                                        if (paymentAmount > 0m)
                                        {
                                            // The trace number joins column 2, column 3 and a
                                            // random value from 10 to 98 with underscores, e.g.
                                            // "A_B_47".
                                            String systemTraceAuditNumber = String.Format("{0}_{1}_{2}", dataRecord[2], dataRecord[3], randomGenerator.Next(10, 99));
                                            // Column 0 fills both transaction and payment date, 1
                                            // the payment reference, 2 the additional info, 3 both
                                            // document reference and account number, and 4 both
                                            // payment and total amount. The value date is today,
                                            // so creation still checks it against the posting
                                            // period.
                                            BankToBankRequestDTO bankToBankRequestDTO = new BankToBankRequestDTO
                                            {
                                                TransactionDate = dataRecord[0],
                                                PaymentDate = dataRecord[0],
                                                PaymentReferenceCode = dataRecord[1],
                                                DocumentReferenceNumber = dataRecord[3],
                                                AdditionalInfo = dataRecord[2],
                                                AccountNumber = dataRecord[3],
                                                SystemTraceAuditNumber = systemTraceAuditNumber,
                                                PaymentAmount = paymentAmount,
                                                TotalAmount = paymentAmount,
                                                ValueDate = DateTime.Today
                                            };
                                            bankToBankRequestDTOCollection.Add(bankToBankRequestDTO);
                                        }
                                    }
                                    else
                                    {
                                        // The exception leaves the using blocks, closing the
                                        // reader, before any request from the file has been
                                        // created.
                                        throw new InvalidOperationException(String.Format("Sorry, but record #{0} is invalid -> found {1} value(s) against the 5 expected!", csvReader.RecordNumber, dataRecord.Count));
                                    }
                                }
                            }
                        }
                    }
                    if (bankToBankRequestDTOCollection.Any<BankToBankRequestDTO>())
                    {
                        foreach (BankToBankRequestDTO bankToBankRequestDTO in bankToBankRequestDTOCollection)
                        {
                            // Rows are created one by one and their results are ignored; true is
                            // returned once all calls finish, and an exception from any row stops
                            // the rest.
                            await this.AddNewBankToBankRequestAsync(bankToBankRequestDTO, autoMatch, serviceHeader);
                        }
                        result = true;
                        return result;
                    }
                }
            }
            result = false;
            return result;
        }

        /// <summary>
        /// Both paths are made absolute and the candidate must start with the base, compared
        /// ordinal and case-insensitively. The separator appended to the base keeps a sibling such
        /// as "uploads2" from passing for base "uploads".
        /// </summary>
        private static Boolean IsWithinDirectory(String directory, String path)
        {
            String basePath = Path.GetFullPath(directory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Rejects a Pending entry and replaces its remarks with the reason. Entries already
        /// Rejected or Posted, missing rows and empty Ids give false and change nothing.
        /// </summary>
        private async Task<Boolean> MarkBankToBankRequestEntryRejectedAsync(Guid bankToBankRequestEntryId, String remarks, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (bankToBankRequestEntryId == Guid.Empty)
            {
                result = false;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequestEntry bankToBankRequestEntry = await this._bankToBankRequestEntryRepository.GetAsync(bankToBankRequestEntryId, serviceHeader);
                    if (bankToBankRequestEntry != null && bankToBankRequestEntry.Status == (Byte)BankToBankRequestEntryStatus.Pending)
                    {
                        bankToBankRequestEntry.Status = (Byte)BankToBankRequestEntryStatus.Rejected;
                        bankToBankRequestEntry.Remarks = remarks;
                        Int32 savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                        result = savedCount > 0;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Moves a request to ExceptionRaised only from Posted, so it takes effect during posting
        /// after MarkBankToBankRequestPostedAsync has run; any other status returns false and
        /// changes nothing. It loads and saves synchronously.
        /// </summary>
        private Boolean MarkBankToBankRequestExceptionRaised(Guid bankToBankRequestId, String exceptionMessage, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (bankToBankRequestId == Guid.Empty)
            {
                result = false;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequest bankToBankRequest = this._bankToBankRequestRepository.Get(bankToBankRequestId, serviceHeader);
                    if (bankToBankRequest != null)
                    {
                        if (bankToBankRequest.Status == (Byte)BankToBankRequestStatus.Posted)
                        {
                            bankToBankRequest.Status = (Byte)BankToBankRequestStatus.ExceptionRaised;
                            bankToBankRequest.ExceptionMessage = exceptionMessage;
                            Int32 savedCount = dbContextScope.SaveChanges(serviceHeader);
                            result = savedCount > 0;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gate for posting: only PendingReconciliation or PendingVerification become Posted. A
        /// request already Posted or ExceptionRaised returns false, which stops a second post of
        /// the same request.
        /// </summary>
        private async Task<Boolean> MarkBankToBankRequestPostedAsync(Guid bankToBankRequestId, ServiceHeader serviceHeader)
        {
            bool result = false;
            if (bankToBankRequestId == Guid.Empty)
            {
                result = false;
            }
            else
            {
                using (IDbContextScope dbContextScope = this._dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    BankToBankRequest bankToBankRequest = await this._bankToBankRequestRepository.GetAsync(bankToBankRequestId, serviceHeader);
                    if (bankToBankRequest != null)
                    {
                        BankToBankRequestStatus bankToBankRequestStatus = (BankToBankRequestStatus)bankToBankRequest.Status;
                        if (bankToBankRequestStatus == BankToBankRequestStatus.PendingReconciliation || bankToBankRequestStatus == BankToBankRequestStatus.PendingVerification)
                        {
                            bankToBankRequest.Status = (Byte)BankToBankRequestStatus.Posted;
                            Int32 savedCount = await dbContextScope.SaveChangesAsync(serviceHeader);
                            result = savedCount > 0;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Finds the account for a request by treating its DocumentReferenceNumber as a payroll
        /// number: exactly one payroll number must match, and the first of that customer's accounts
        /// under the payroll number type's target product is taken. No match, several payroll
        /// numbers or no accounts give a null account. Exceptions are caught and returned as their
        /// full message, along with any account found before the throw.
        /// </summary>
        private Tuple<String, CustomerAccountDTO> MatchCustomerAccount(BankToBankRequestDTO bankToBankRequestDTO, ServiceHeader serviceHeader)
        {
            Tuple<String, CustomerAccountDTO> result = new Tuple<String, CustomerAccountDTO>(String.Empty, null);
            String exceptionMessage = String.Empty;
            CustomerAccountDTO customerAccountDTO = null;
            try
            {
                List<PayrollNumberDTO> payrollNumberDTOCollection = this._payrollNumberAppService.FindPayrollNumbers(bankToBankRequestDTO.DocumentReferenceNumber, serviceHeader);
                // Two or more matching payroll numbers are treated as ambiguous and leave the
                // request unmatched.
                if (payrollNumberDTOCollection != null && payrollNumberDTOCollection.Count == 1)
                {
                    PayrollNumberDTO payrollNumberDTO = payrollNumberDTOCollection.FirstOrDefault<PayrollNumberDTO>();
                    if (payrollNumberDTO != null)
                    {
                        List<CustomerAccountDTO> customerAccountDTOCollection = this._customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(payrollNumberDTO.CustomerId, payrollNumberDTO.PayrollNumberTypeCustomerAccountTypeTargetProductId, serviceHeader);
                        if (customerAccountDTOCollection != null && customerAccountDTOCollection.Any<CustomerAccountDTO>())
                        {
                            // With several accounts the first one returned by the lookup is taken.
                            customerAccountDTO = customerAccountDTOCollection.FirstOrDefault<CustomerAccountDTO>();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                exceptionMessage = ex.GetFullMessage();
            }
            finally
            {
                // Building the tuple in finally gives the caller a message and an account in every
                // outcome without a catch of its own.
                result = new Tuple<String, CustomerAccountDTO>(exceptionMessage, customerAccountDTO);
            }
            return result;
        }
    }
}
