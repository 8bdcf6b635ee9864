/*
 * Handles loan reschedule requests through three steps: creating a request, auditing it, and
 * authorizing it, with paged searches at the end. The status stored on each request enforces the
 * order: creation sets the pending-audit status, audit accepts only that status, and authorization
 * accepts only the pending-authorization status that a passed audit sets. When authorization is
 * accepted, a background task does the follow-up work. It opens a new loan case and moves the old
 * account's outstanding principal through a control account into a new loan account. It then posts
 * any dynamic charges against a benefactor account and saves all journals in one bulk call. After
 * a successful save it carries the guarantors over and creates a repayment standing order for the
 * new account.
 */
namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Infrastructure.Crosscutting.Framework.Utils;

    using Domain.MainBoundedContext;
    using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
    using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanRescheduleRequestAgg;
    using Domain.Seedwork;
    using Infrastructure.Crosscutting.Framework.Extensions;

    using Application.MainBoundedContext.DTO;
    using Application.MainBoundedContext.DTO.AccountsModule;
    using Application.MainBoundedContext.DTO.BackOfficeModule;
    using Application.MainBoundedContext.DTO.Extensions;
    using Application.MainBoundedContext.Services;
    using Application.MainBoundedContext.AccountsModule.Services;

    using Valrezo.EntityFramework.Interfaces;

    /// <summary>
    /// Every database write here runs inside a scope from the factory, and nothing is stored until
    /// that scope's SaveChanges is called.
    /// </summary>
    public class LoanRescheduleRequestAppService : ILoanRescheduleRequestAppService
    {
        /// <summary>
        /// Supplies the unit-of-work scopes, both writable and read-only, used by every method
        /// below.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanRescheduleRequest> _loanRescheduleRequestRepository;

        /// <summary>
        /// Collaborators used mainly by the post-authorization task: posting and bulk-saving
        /// journals, computing tariffs, creating accounts, standing orders and loan cases,
        /// resolving GL mappings and moving guarantors.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        private readonly ICommissionAppService _commissionAppService;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly IStandingOrderAppService _standingOrderAppService;
        private readonly ILoanCaseAppService _loanCaseAppService;
        private readonly IChartOfAccountAppService _chartOfAccountAppService;
        private readonly ILoanGuarantorAppService _loanGuarantorAppService;

        /// <summary>
        /// Produces the amortization table that sets the size and end date of the repayment
        /// standing order.
        /// </summary>
        private readonly IFinancialsService _financialsService;

        /// <summary>
        /// Used with the "C" format so amounts in error messages show currency grouping and two
        /// decimals but no symbol.
        /// </summary>
        private readonly System.Globalization.NumberFormatInfo _nfi;

        public LoanRescheduleRequestAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<LoanRescheduleRequest> loanRescheduleRequestRepository,
            IJournalEntryPostingService journalEntryPostingService,
            ICommissionAppService commissionAppService,
            ICustomerAccountAppService customerAccountAppService,
            IStandingOrderAppService standingOrderAppService,
            ILoanCaseAppService loanCaseAppService,
            IChartOfAccountAppService chartOfAccountAppService,
            ILoanGuarantorAppService loanGuarantorAppService,
            IFinancialsService financialsService)
        {
            // Each dependency is checked before any field is assigned, so a missing one fails
            // construction rather than a later call.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (loanRescheduleRequestRepository == null)
                throw new ArgumentNullException("loanRescheduleRequestRepository");

            if (journalEntryPostingService == null)
                throw new ArgumentNullException("journalEntryPostingService");

            if (commissionAppService == null)
                throw new ArgumentNullException("commissionAppService");

            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");

            if (standingOrderAppService == null)
                throw new ArgumentNullException("standingOrderAppService");

            if (loanCaseAppService == null)
                throw new ArgumentNullException("loanCaseAppService");
            
            if (chartOfAccountAppService == null)
                throw new ArgumentNullException("chartOfAccountAppService");

            if (loanGuarantorAppService == null)
                throw new ArgumentNullException("loanGuarantorAppService");

            if (financialsService == null)
                throw new ArgumentNullException("financialsService");

            _dbContextScopeFactory = dbContextScopeFactory;
            _loanRescheduleRequestRepository = loanRescheduleRequestRepository;

            _journalEntryPostingService = journalEntryPostingService;
            _commissionAppService = commissionAppService;
            _customerAccountAppService = customerAccountAppService;
            _standingOrderAppService = standingOrderAppService;
            _loanCaseAppService = loanCaseAppService;
            _chartOfAccountAppService = chartOfAccountAppService;
            _loanGuarantorAppService = loanGuarantorAppService;

            _financialsService = financialsService;

            // A new NumberFormatInfo carries invariant defaults, so the output does not depend on
            // the server culture. With the symbol emptied, 1234.5 formats as "1,234.50" and
            // -1234.5 as "(1,234.50)".
            _nfi = new System.Globalization.NumberFormatInfo();
            _nfi.CurrencySymbol = string.Empty;
        }

        /// <summary>
        /// Returns null for a null DTO without running any checks. Validation failures are reported
        /// by throwing InvalidOperationException, and no request is stored in that case.
        /// </summary>
        public LoanRescheduleRequestDTO AddNewLoanRescheduleRequest(LoanRescheduleRequestDTO loanRescheduleRequestDTO, ServiceHeader serviceHeader)
        {
            if (loanRescheduleRequestDTO != null)
            {
                // Looks up the customer's loan cases for the same loan product that sit in any of
                // the six in-progress statuses, so a reschedule cannot run alongside a case still
                // being processed.
                var loanCaseSummaryDTO = this._loanCaseAppService.FindLoanCasesByCustomerIdAndLoanProductId(loanRescheduleRequestDTO.CustomerAccountCustomerId,
                    loanRescheduleRequestDTO.CustomerAccountCustomerAccountTypeTargetProductId,
                    new int[] 
                    {
                        (int)BackOfficeLoanCaseStatusesEnum.PendingInitiatedProcessingAudit,
                        (int)BackOfficeLoanCaseStatusesEnum.PendingInitiatedProcessingAuthorization,
                        (int)BackOfficeLoanCaseStatusesEnum.PendingModifiedProcessingAudit,
                        (int)BackOfficeLoanCaseStatusesEnum.PendingModifiedProcessingAuthorization,
                        (int)BackOfficeLoanCaseStatusesEnum.PendingForProcessing,
                        (int)BackOfficeLoanCaseStatusesEnum.ProcessingAuthorized
                    },
                    serviceHeader);
                if (loanCaseSummaryDTO != null && loanCaseSummaryDTO.Any())
                    throw new InvalidOperationException("Sorry, but the selected customer has a loan case for the selected product currently undergoing processing!");

                // The account is loaded and then enriched with its product description and
                // balances. The checks below read the balance fields, so they depend on this
                // fetch.
                var customerAccountDTO = this._customerAccountAppService.FindCustomerAccountDTO(loanRescheduleRequestDTO.CustomerAccountId, serviceHeader);
                this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader, true);
                this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { customerAccountDTO }, serviceHeader, null);

                // Any interest balance other than exactly zero blocks the request, whether it is
                // positive or negative.
                if (customerAccountDTO.InterestBalance != decimal.Zero)
                    throw new InvalidOperationException(string.Format("Sorry, but the interest balance for the selected account is {0}!", string.Format(this._nfi, "{0:C}", customerAccountDTO.InterestBalance)));

                // Loan balances are held as negative figures here, so the principal outstanding is
                // the negated balance. A balance of -50,000 gives 50,000 and passes. A balance of
                // 0 or any positive figure gives zero or less and is rejected.
                if ((customerAccountDTO.PrincipalBalance * decimal.MinusOne) <= decimal.Zero)
                    throw new InvalidOperationException(string.Format("Sorry, but the principal balance for the selected account is {0}!", string.Format(this._nfi, "{0:C}", customerAccountDTO.PrincipalBalance)));

                // The request is created and saved only after every check has passed.
                using (var scope = this._dbContextScopeFactory.Create())
                {
                    var loanRescheduleRequest = LoanRescheduleRequestFactory.CreateLoanRescheduleRequest(loanRescheduleRequestDTO.BranchId,
                        loanRescheduleRequestDTO.PostingPeriodId,
                        loanRescheduleRequestDTO.CustomerAccountId,
                        loanRescheduleRequestDTO.NumberOfPeriods,
                        loanRescheduleRequestDTO.PaymentPerPeriod,
                        loanRescheduleRequestDTO.Reference);
                    // Every new request starts at pending audit, which is the only status
                    // AuditLoanRescheduleRequest will act on.
                    loanRescheduleRequest.Status = (byte)BackOfficeLoanRescheduleRequestStatusesEnum.PendingInitiatedAudit;

                    this._loanRescheduleRequestRepository.Add(loanRescheduleRequest, serviceHeader);
                    scope.SaveChanges(serviceHeader);

                    // The saved entity is projected back to a DTO, so the caller receives the
                    // values as stored after SaveChanges.
                    return loanRescheduleRequest.ProjectedAs<LoanRescheduleRequestDTO>();
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false, without touching the store, for a null DTO, an option value that is not
        /// defined in LoanRescheduleRequestProcessingOption, an unknown Id, or a request not in
        /// pending audit.
        /// </summary>
        public bool AuditLoanRescheduleRequest(LoanRescheduleRequestDTO loanRescheduleRequestDTO, int processingOption, ServiceHeader serviceHeader)
        {
            if (loanRescheduleRequestDTO == null || !Enum.IsDefined(typeof(LoanRescheduleRequestProcessingOption), processingOption))
                return false;

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var loanRescheduleRequest = _loanRescheduleRequestRepository.Get(loanRescheduleRequestDTO.Id, serviceHeader);
                // This status guard stops a request from being audited twice and stops an audit
                // after a rejection.
                if (loanRescheduleRequest == null 
                    || !loanRescheduleRequest.Status.In((byte)BackOfficeLoanRescheduleRequestStatusesEnum.PendingInitiatedAudit))
                    return false;

                // Both branches record the remarks, the user name from the service header and the
                // local time. They differ only in the next status: pending authorization on
                // accept, rejected on reject. A defined option matching neither case changes
                // nothing, and the save still returns true.
                switch (processingOption)
                {
                    case (int)LoanRescheduleRequestProcessingOption.Accept:
                        loanRescheduleRequest.Status = (byte)BackOfficeLoanRescheduleRequestStatusesEnum.PendingInitiatedAuthorization;
                        loanRescheduleRequest.AuditRemarks = loanRescheduleRequestDTO.AuditRemarks;
                        loanRescheduleRequest.AuditedBy = serviceHeader.ApplicationUserName;
                        loanRescheduleRequest.AuditedDate = DateTime.Now;
                        break;
                    case (int)LoanRescheduleRequestProcessingOption.Reject:
                        loanRescheduleRequest.Status = (byte)BackOfficeLoanRescheduleRequestStatusesEnum.Rejected;
                        loanRescheduleRequest.AuditRemarks = loanRescheduleRequestDTO.AuditRemarks;
                        loanRescheduleRequest.AuditedBy = serviceHeader.ApplicationUserName;
                        loanRescheduleRequest.AuditedDate = DateTime.Now;
                        break;
                }

                // A save that changes no rows still counts as success, because the test is ">= 0"
                // rather than "> 0".
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Only the status change is saved synchronously, and its result is what the caller gets
        /// back. The account, journal and standing-order work for an accepted request runs
        /// afterwards on a task that is not awaited. That task's failures and its bulk-save outcome
        /// do not reach this method's return value.
        /// </summary>
        public bool AuthorizeLoanRescheduleRequest(LoanRescheduleRequestDTO loanRescheduleRequestDTO, int processingOption, 
            CustomerAccountDTO benefactorCustomerAccountDTO, List<DynamicChargeDTO> dynamicCharges,
            int moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            bool authorizationResult = false;

            if (loanRescheduleRequestDTO == null || !Enum.IsDefined(typeof(LoanRescheduleRequestProcessingOption), processingOption))
                return authorizationResult;

            using (var scope = this._dbContextScopeFactory.Create())
            {
                var loanRescheduleRequest = this._loanRescheduleRequestRepository.Get(loanRescheduleRequestDTO.Id, serviceHeader);
                // Requests that have not been accepted at audit, and requests already authorized
                // or rejected, are refused here with false.
                if (loanRescheduleRequest == null 
                    || !loanRescheduleRequest.Status.In((byte)BackOfficeLoanRescheduleRequestStatusesEnum.PendingInitiatedAuthorization))
                    return authorizationResult;

                // Records the authorization remarks, user and local time. Accept moves the request
                // to authorized and reject moves it to rejected, so a request cannot be authorized
                // twice.
                switch (processingOption)
                {
                    case (int)LoanRescheduleRequestProcessingOption.Accept:
                        loanRescheduleRequest.Status = (byte)BackOfficeLoanRescheduleRequestStatusesEnum.Authorized;
                        loanRescheduleRequest.AuthorizationRemarks = loanRescheduleRequestDTO.AuthorizationRemarks;
                        loanRescheduleRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                        loanRescheduleRequest.AuthorizedDate = DateTime.Now;
                        break;
                    case (int)LoanRescheduleRequestProcessingOption.Reject:
                        loanRescheduleRequest.Status = (byte)BackOfficeLoanRescheduleRequestStatusesEnum.Rejected;
                        loanRescheduleRequest.AuthorizationRemarks = loanRescheduleRequestDTO.AuthorizationRemarks;
                        loanRescheduleRequest.AuthorizedBy = serviceHeader.ApplicationUserName;
                        loanRescheduleRequest.AuthorizedDate = DateTime.Now;
                        break;
                }

                // The scope is disposed when this block ends. The task below therefore works
                // through fresh scopes opened by the services it calls.
                authorizationResult = scope.SaveChanges(serviceHeader) >= 0;
            }

            // Follow-up work happens only when the status save succeeded and the option is Accept.
            // A rejected request stops here.
            if (authorizationResult && processingOption == (int)LoanRescheduleRequestProcessingOption.Accept)
            {
                // Task.Run starts the work on the thread pool. It reads the method's parameters
                // through the closure, and the method returns without waiting for it.
                var generalThreadTask = System.Threading.Tasks.Task.Run(() =>
                {
                    //Create the new Loan Case
                    var newLoanCaseDTO = this._loanCaseAppService.AddNewLoanCase(loanRescheduleRequestDTO, serviceHeader);
                    //GL Mapping
                    var glMappingDTO = this._chartOfAccountAppService.GetSystemGeneralLedgerAccountMappingForSystemGeneralLedgerAccountCode(
                        (int)BackOfficeLoanRescheduleRequestBooksOfAccountsEnum.LoansReceivableControlAccount, serviceHeader);
                    // If either the new loan case or the control-account mapping is missing, the
                    // task ends silently, with no journals posted and no new account created.
                    if (newLoanCaseDTO != null && glMappingDTO != null)
                    {
                        //Principal
                        var customerLoanAccountDTO = this._customerAccountAppService.FindCustomerAccountDTO(loanRescheduleRequestDTO.CustomerAccountId, serviceHeader);
                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { customerLoanAccountDTO }, serviceHeader, true);
                        this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { customerLoanAccountDTO }, serviceHeader, null);

                        // The journals built below are only collected here. Nothing is persisted
                        // until the single BulkSave call at the end.
                        var journals = new List<Journal>();
                        var description = "Loan Restructured";
                        var secondaryDescription = customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription ?? "";
                        // Records the requested number of periods and payment per period, in
                        // default formatting, on every journal posted by this task.
                        var remarks = string.Format("NPer: {0} / Pmt: {1}", loanRescheduleRequestDTO.NumberOfPeriods, loanRescheduleRequestDTO.PaymentPerPeriod);

                        //Move the outstanding principal out of the current loan account
                        var generalJournal = JournalFactory.CreateJournal((Guid?)null, loanRescheduleRequestDTO.PostingPeriodId,
                            loanRescheduleRequestDTO.BranchId, (Guid?)null,
                            customerLoanAccountDTO.PrincipalBalance * decimal.MinusOne, description, secondaryDescription, loanRescheduleRequestDTO.Reference,
                            moduleNavigationItemCode, (int)TransactionTypesEnum.CashTransfer,
                            (DateTime?)null, serviceHeader);
                        // The first posting pairs the old loan product's chart account with the
                        // control account. The second posting swaps the order for the same amount,
                        // so the control account nets to zero. For a balance of -50,000, both
                        // journals carry 50,000.
                        this._journalEntryPostingService.PerformDoubleEntry(generalJournal, customerLoanAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                            glMappingDTO.ChartOfAccountId, customerLoanAccountDTO, customerLoanAccountDTO, (Guid?)null, (Guid?)null, remarks);
                        journals.Add(generalJournal);

                        //Create a new loan account
                        var newCustomerLoanAccountDTO = new CustomerAccountDTO()
                        {
                            BranchId = newLoanCaseDTO.BranchId,
                            CustomerId = newLoanCaseDTO.CustomerId,
                            LoanCaseId = newLoanCaseDTO.Id,
                            CustomerAccountTypeProductCode = (int)ProductsEnum.LoanProduct,
                            CustomerAccountTypeTargetProductId = newLoanCaseDTO.LoanProductId,
                            CustomerAccountTypeTargetProductCode = newLoanCaseDTO.LoanProductCode,
                            Status = (byte)BackOfficeCustomerAccountStatusesEnum.PendingInitiatedAuthorization,
                            RecordStatus = (int)RecordStatusEnum.PendingAdditionAuthorization,
                            Description = customerLoanAccountDTO.AccountName + " Restructured"
                        };
                        // The returned DTO, which carries the new Id, replaces the local one. The
                        // product description fetch runs before the second posting reads the
                        // account's target product chart account.
                        newCustomerLoanAccountDTO = this._customerAccountAppService.AddNewCustomerAccount(newCustomerLoanAccountDTO, serviceHeader);
                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { newCustomerLoanAccountDTO }, serviceHeader, true);

                        //Move the outstanding principal into the newly created loan account
                        generalJournal = JournalFactory.CreateJournal((Guid?)null, loanRescheduleRequestDTO.PostingPeriodId,
                            loanRescheduleRequestDTO.BranchId, (Guid?)null,
                            customerLoanAccountDTO.PrincipalBalance * decimal.MinusOne, description, secondaryDescription, loanRescheduleRequestDTO.Reference,
                            moduleNavigationItemCode, (int)TransactionTypesEnum.CashTransfer,
                            (DateTime?)null, serviceHeader);
                        this._journalEntryPostingService.PerformDoubleEntry(generalJournal, glMappingDTO.ChartOfAccountId,
                            newCustomerLoanAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, newCustomerLoanAccountDTO, newCustomerLoanAccountDTO, (Guid?)null, (Guid?)null, remarks);
                        journals.Add(generalJournal);

                        //Takeons
                        if (benefactorCustomerAccountDTO != null && dynamicCharges != null)
                        {
                            // Tariffs are computed on the positive principal being moved, using
                            // the benefactor account.
                            var tariffsWrappers = this._commissionAppService.ComputeTariffsByDynamicCharges(dynamicCharges, customerLoanAccountDTO.PrincipalBalance * decimal.MinusOne, benefactorCustomerAccountDTO, serviceHeader, true);
                            if (tariffsWrappers != null && tariffsWrappers.Any())
                            {
                                tariffsWrappers.ForEach(tariff =>
                                {
                                    // Each tariff becomes its own child journal with the tariff's
                                    // amount, description and type. Its double entry uses the
                                    // tariff's credit and debit GL accounts against the benefactor
                                    // account.
                                    var takeonJournal = JournalFactory.CreateJournal(generalJournal.Id, loanRescheduleRequestDTO.PostingPeriodId,
                                        loanRescheduleRequestDTO.BranchId, (Guid?)null,
                                        tariff.Amount, tariff.Description, secondaryDescription, loanRescheduleRequestDTO.Reference,
                                        moduleNavigationItemCode, (int)TransactionTypesEnum.CashTransfer,
                                        (DateTime?)null, serviceHeader, tariff.Type);
                                    this._journalEntryPostingService.PerformDoubleEntry(takeonJournal, tariff.CreditGLAccountId, tariff.DebitGLAccountId,
                                        benefactorCustomerAccountDTO, benefactorCustomerAccountDTO, (Guid?)null, (Guid?)null, remarks);
                                    journals.Add(takeonJournal);
                                });
                            }
                        }

                        // At this point the list always holds at least the two principal journals,
                        // so the bulk save always runs once this block is reached.
                        if (journals.Any())
                        {
                            // All collected journals are saved together. The callback's row count
                            // decides whether the guarantor transfer and the standing order go
                            // ahead.
                            this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                            {
                                // This sets the captured local variable, but the method has
                                // usually returned by now, so the caller does not see this value.
                                authorizationResult = cb.RowCount > 0;
                                if (authorizationResult)
                                {
                                    // Guarantors are carried over only when the old account is
                                    // linked to a real loan case, meaning the Id is present and
                                    // not Guid.Empty. They are then attached to the new loan case.
                                    if (customerLoanAccountDTO.LoanCaseId.HasValue
                                        && customerLoanAccountDTO.LoanCaseId.Value != Guid.Empty)
                                    {
                                        var guarantorsList = this._loanGuarantorAppService.FindLoanGuarantorsByLoanCaseId(customerLoanAccountDTO.LoanCaseId.Value,
                                           serviceHeader, false);
                                        if (guarantorsList != null && guarantorsList.Any())
                                        {
                                            this._loanGuarantorAppService.UpdateLoanGuarantors(newLoanCaseDTO.Id, guarantorsList, serviceHeader);
                                        }
                                    }

                                    //Resolve to generate standing order
                                    var amortizationTable = this._financialsService.RepaymentSchedule((int)loanRescheduleRequestDTO.NumberOfPeriods, newLoanCaseDTO.LoanRegistrationPaymentFrequencyPerYear,
                                        newLoanCaseDTO.LoanRegistrationGracePeriod, newLoanCaseDTO.LoanInterestCalculationMode, newLoanCaseDTO.LoanInterestAnnualPercentageRate,
                                        (double)customerLoanAccountDTO.PrincipalBalance, newLoanCaseDTO.LoanRegistrationRoundingType, null, newLoanCaseDTO.LoanRegistrationRebasePaymentDueDate);
                                    // The standing order charges at least the registered minimum
                                    // interest. If the first instalment's interest is 380 and the
                                    // minimum is 500, the interest is 500.
                                    var minimumInterest = Math.Max(amortizationTable.First().InterestPayment, newLoanCaseDTO.LoanRegistrationMinimumInterestAmount);
                                    // The standing order's first-period figures come from the
                                    // schedule's first row, and its end date comes from the last
                                    // row's due date. The start date is now, or now plus the grace
                                    // period in days unless the product is set to disregard the
                                    // grace period.
                                    var standingOrderDTO = new StandingOrderDTO
                                    {
                                        ChargeType = (int)StandingOrderChargeTypesEnum.LoanRepayment,
                                        Trigger = newLoanCaseDTO.LoanRegistrationStandingOrderTrigger,
                                        BeneficiaryCustomerAccountId = newCustomerLoanAccountDTO.Id,
                                        BeneficiaryProductProductCode = (int)ProductsEnum.LoanProduct,
                                        BeneficiaryProductRoundingType = newLoanCaseDTO.LoanRegistrationRoundingType,
                                        Principal = amortizationTable.First().PrincipalPayment,
                                        Interest = Math.Max(minimumInterest, amortizationTable.First().InterestPayment),
                                        DurationStartDate = newLoanCaseDTO.LoanProductDisregardGracePeriodForInitialRecoveryDate ? DateTime.Now : DateTime.Now.AddDays(newLoanCaseDTO.LoanRegistrationGracePeriod),
                                        DurationEndDate = amortizationTable.Last().DueDate,
                                        ScheduleFrequency = newLoanCaseDTO.LoanRegistrationPaymentFrequencyPerYear,
                                        Remarks = loanRescheduleRequestDTO.Reference,
                                        Chargeable = true
                                    };
                                    // The benefactor account is recorded on the standing order
                                    // only when one was supplied. Otherwise the field is left
                                    // unset.
                                    if (benefactorCustomerAccountDTO != null)
                                        standingOrderDTO.BenefactorCustomerAccountId = benefactorCustomerAccountDTO.Id;
                                    standingOrderDTO.PaymentPerPeriod = standingOrderDTO.Principal + standingOrderDTO.Interest;
                                    // When the start and end dates are exactly equal, the end is
                                    // moved to the last day of that month so the duration is not
                                    // empty.
                                    if (standingOrderDTO.DurationStartDate == standingOrderDTO.DurationEndDate)
                                        standingOrderDTO.DurationEndDate = UberUtil.GetLastDayOfMonth(standingOrderDTO.DurationEndDate);

                                    // For straight-line modes with a positive rate, the first-row
                                    // figures are replaced by schedule totals divided by the
                                    // registered term in months. For example, totals of 60,000
                                    // principal and 7,200 interest over 12 months give 5,000 + 600
                                    // = 5,600 per period. With a rate of zero or an amortizing
                                    // mode, the first-row figures stay.
                                    if (newLoanCaseDTO.LoanInterestAnnualPercentageRate > 0)
                                    {
                                        switch ((InterestCalculationMode)newLoanCaseDTO.LoanInterestCalculationMode)
                                        {
                                            case InterestCalculationMode.StraightLine:
                                            case InterestCalculationMode.StraightLineWithMinusculeInterestRate:
                                            case InterestCalculationMode.RoundedStraightLine:
                                                standingOrderDTO.Principal = amortizationTable.Sum(x => x.PrincipalPayment) / newLoanCaseDTO.LoanRegistrationTermInMonths;
                                                standingOrderDTO.Interest = amortizationTable.Sum(x => x.InterestPayment) / newLoanCaseDTO.LoanRegistrationTermInMonths;
                                                standingOrderDTO.PaymentPerPeriod = standingOrderDTO.Principal + standingOrderDTO.Interest;
                                                break;
                                        }
                                    }

                                    // The fuzzy amounts are set to the final payment, principal
                                    // and interest, after any straight-line adjustment.
                                    standingOrderDTO.FuzzyPaymentPerPeriod = standingOrderDTO.PaymentPerPeriod; standingOrderDTO.FuzzyPrincipal = standingOrderDTO.Principal; standingOrderDTO.FuzzyInterest = standingOrderDTO.Interest;
                                    this._standingOrderAppService.AddNewStandingOrder(standingOrderDTO, serviceHeader);
                                }
                            }, journals);
                        }
                    }
                });
            }

            return authorizationResult;
        }

        /// <summary>
        /// Searches all branches using a read-only scope. Requests are matched by date range,
        /// status, free text and customer filter, and ordered by SequentialId.
        /// </summary>
        public PageCollectionInfo<LoanRescheduleRequestDTO> FindLoanRescheduleRequests(DateTime startDate, DateTime endDate, int status, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = this._dbContextScopeFactory.CreateReadOnly())
            {
                var loanRescheduleRequestSpecification = LoanRescheduleRequestSpecifications.LoanRescheduleRequestWithStatusAndFullText(startDate, endDate,
                    status, text, customerFilter);
                var orderingCriteria = new List<string> { "SequentialId" };
                // The repository returns one page of entities plus the total match count. Only the
                // page is projected to DTOs, while ItemsCount still reflects every match.
                var loanRescheduleRequestPageCollectionInfo = this._loanRescheduleRequestRepository.AllMatchingPaged(loanRescheduleRequestSpecification, pageIndex, pageSize, orderingCriteria, true, serviceHeader);

                if (loanRescheduleRequestPageCollectionInfo != null)
                {
                    var loanRescheduleRequestCollection = loanRescheduleRequestPageCollectionInfo.PageCollection.ProjectedAsCollection<LoanRescheduleRequestDTO>();
                    var loanRescheduleRequestItemsCount = loanRescheduleRequestPageCollectionInfo.ItemsCount;

                    var loanRescheduleRequestPageCollectionInfoToReturn = new PageCollectionInfo<LoanRescheduleRequestDTO>
                    {
                        PageCollection = loanRescheduleRequestCollection,
                        ItemsCount = loanRescheduleRequestItemsCount
                    };

                    return loanRescheduleRequestPageCollectionInfoToReturn;
                }


                // A null result from the repository is passed on as null rather than as an empty
                // page.
                return null;
            }
        }

        /// <summary>
        /// Works like FindLoanRescheduleRequests but also limits results to the given branches. A
        /// null or empty branch list returns null without querying.
        /// </summary>
        public PageCollectionInfo<LoanRescheduleRequestDTO> FindLoanRescheduleRequestsByStatus(List<Guid> branchIds, int status, DateTime startDate, DateTime endDate, string text, int customerFilter, int pageIndex, int pageSize, ServiceHeader serviceHeader)
        {
            if (branchIds != null && branchIds.Any())
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly())
                {
                    var loanRescheduleRequestSpecification = LoanRescheduleRequestSpecifications.LoanRescheduleRequestWithStatusAndFullTextAndBranches(startDate, endDate,
                        status, text, customerFilter, branchIds.ExtendedToArray());
                    var orderingCriteria = new List<string> { "SequentialId" };
                    var loanRescheduleRequestPageCollectionInfo = this._loanRescheduleRequestRepository.AllMatchingPaged(loanRescheduleRequestSpecification, pageIndex, pageSize, orderingCriteria, true, serviceHeader);

                    if (loanRescheduleRequestPageCollectionInfo != null)
                    {
                        var loanRescheduleRequestCollection = loanRescheduleRequestPageCollectionInfo.PageCollection.ProjectedAsCollection<LoanRescheduleRequestDTO>();
                        var loanRescheduleRequestItemsCount = loanRescheduleRequestPageCollectionInfo.ItemsCount;

                        var loanRescheduleRequestPageCollectionInfoToReturn = new PageCollectionInfo<LoanRescheduleRequestDTO>
                        {
                            PageCollection = loanRescheduleRequestCollection,
                            ItemsCount = loanRescheduleRequestItemsCount
                        };

                        return loanRescheduleRequestPageCollectionInfoToReturn;
                    }


                    // As in the unfiltered search, a null page from the repository comes back as
                    // null.
                    return null;
                }
            }

            return null;
        }
    }
}
