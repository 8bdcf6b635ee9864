/*
 * Manages the records that tie a guarantor customer to a loanee's loan product and loan case, and
 * runs the appraisal and netting-off arithmetic built on them. Writes go through the injected
 * scope factory, and every scope here is opened as JoinExisting, so a find method called inside a
 * write method shares that method's context and its one SaveChanges. The evaluation methods gather
 * several inputs into evaluation DTOs: guarantees already held, investment account book balances,
 * and product, exemption, employer and loan-cycle settings. In each evaluation a later stage
 * overrides an earlier one. The two netting methods build lists of Journal objects, pass each
 * journal through PerformDoubleEntry, then hand the list to BulkSave, applying funds to penalties
 * first, then interest, then principal.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AdministrationModule.Services;
using Application.MainBoundedContext.RegistryModule.Services;
using Application.MainBoundedContext.Services;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanGuarantorAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Infrastructure.Crosscutting.Framework.Utils;
using Infrastructure.Crosscutting.Framework.Extensions;
using Valrezo.EntityFramework.Interfaces;
using Application.Seedwork;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.Extensions;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.AdministrationModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.FrontOfficeModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.DTO.MicroCreditModule;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCollateralAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositPayableAgg;
using Domain.MainBoundedContext.FrontOfficeModule.Aggregates.FixedDepositLienAgg;
using Domain.MainBoundedContext.MicroCreditModule.Aggregates.MicroCreditGroupMemberAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.JournalAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Domain.MainBoundedContext;

#endregion

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// Application service over LoanGuarantor records. Every field is readonly and set once in the
    /// constructor, so each call works only from its arguments and what the repositories and
    /// services return.
    /// </summary>
    public class LoanGuarantorAppService : ILoanGuarantorAppService
    {
        /// <summary>
        /// Creates the unit-of-work scopes. Every method passes JoinExisting, so a scope created
        /// while another is open joins it. This is why UpdateLoanGuarantors can call
        /// FindLoanGuarantorsByLoanCaseId mid-write and still save everything in one SaveChanges.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanGuarantor> _loanGuarantorRepository;
        private readonly IRepository<LoanCollateral> _loanCollateralRepository;
        private readonly IRepository<FixedDeposit> _fixedDepositRepository;
        private readonly IRepository<FixedDepositPayable> _fixedDepositPayableRepository;
        private readonly IRepository<FixedDepositLien> _fixedDepositLienRepository;
        private readonly IRepository<MicroCreditGroupMember> _microCreditGroupMemberRepository;
        /// <summary>
        /// Read to take the approval status from the loan case's product when guarantors are added
        /// or a case's guarantor set is replaced.
        /// </summary>
        private readonly IRepository<LoanCase> _loanCaseRepository;
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly ILoanProductAppService _loanProductAppService;
        private readonly IInvestmentProductAppService _investmentProductAppService;
        private readonly ICustomerAppService _customerAppService;
        /// <summary>
        /// Changes the collateral status of customer documents when a loan case's securities are
        /// released or attached.
        /// </summary>
        private readonly ICustomerDocumentAppService _customerDocumentAppService;
        /// <summary>
        /// Posts each journal's double entry and bulk-saves the journal lists built by the two
        /// netting methods.
        /// </summary>
        private readonly IJournalEntryPostingService _journalEntryPostingService;
        /// <summary>
        /// Supplies the cached current posting period that every journal built here is booked to.
        /// </summary>
        private readonly IPostingPeriodAppService _postingPeriodAppService;
        private readonly IEmployerAppService _employerAppService;
        /// <summary>
        /// Supplies the book balances, computed as at DateTime.Now, that the evaluation methods add
        /// up as shares and compare against appraisal-factor bands.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;

        /// <summary>
        /// Takes every repository and service the methods below use; all seventeen are mandatory
        /// and none has a default.
        /// </summary>
        public LoanGuarantorAppService(IDbContextScopeFactory dbContextScopeFactory,
                                        IRepository<LoanGuarantor> loanGuarantorRepository,
                                        IRepository<LoanCollateral> loanCollateralRepository,
                                        IRepository<FixedDeposit> fixedDepositRepository,
                                        IRepository<FixedDepositPayable> fixedDepositPayableRepository,
                                        IRepository<FixedDepositLien> fixedDepositLienRepository,
                                        IRepository<MicroCreditGroupMember> microCreditGroupMemberRepository,
                                        ICustomerAccountAppService customerAccountAppService,
                                        ILoanProductAppService loanProductAppService,
                                        IInvestmentProductAppService investmentProductAppService,
                                        ICustomerAppService customerAppService,
                                        ICustomerDocumentAppService customerDocumentAppService,
                                        IJournalEntryPostingService journalEntryPostingService,
                                        IPostingPeriodAppService postingPeriodAppService,
                                        IEmployerAppService employerAppService,
                                        ISqlCommandAppService sqlCommandAppService,
                                        IRepository<LoanCase> loanCaseRepository)
        {
            // Each dependency is checked before any field is set, so a missing one fails
            // construction with an ArgumentNullException naming that parameter, rather than a
            // NullReferenceException deep inside a business method later.
            if (dbContextScopeFactory == null)
            {
               throw new ArgumentNullException("dbContextScopeFactory");
            }

            if (loanGuarantorRepository == null)
            {
               throw new ArgumentNullException("loanGuarantorRepository");
            }

            if (loanCollateralRepository == null)
            {
               throw new ArgumentNullException("loanCollateralRepository");
            }

            if (fixedDepositRepository == null)
            {
               throw new ArgumentNullException("fixedDepositRepository");
            }

            if (fixedDepositPayableRepository == null)
            {
               throw new ArgumentNullException("fixedDepositPayableRepository");
            }

            if (fixedDepositLienRepository == null)
            {
               throw new ArgumentNullException("fixedDepositLienRepository");
            }

            if (microCreditGroupMemberRepository == null)
            {
               throw new ArgumentNullException("microCreditGroupMemberRepository");
            }

            if (customerAccountAppService == null)
            {
                throw new ArgumentNullException("customerAccountAppService");
            }

            if (loanProductAppService == null)
            {
                throw new ArgumentNullException("loanProductAppService");
            }

            if (investmentProductAppService == null)
            {
                throw new ArgumentNullException("investmentProductAppService");
            }

            if (customerAppService == null)
            {
                throw new ArgumentNullException("customerAppService");
            }

            if (customerDocumentAppService == null)
            {
                throw new ArgumentNullException("customerDocumentAppService");
            }

            if (journalEntryPostingService == null)
            {
                throw new ArgumentNullException("journalEntryPostingService");
            }

            if (postingPeriodAppService == null)
            {
                throw new ArgumentNullException("postingPeriodAppService");
            }

            if (employerAppService == null)
            {
                throw new ArgumentNullException("employerAppService");
            }

            if (sqlCommandAppService == null)
            {
                throw new ArgumentNullException("sqlCommandAppService");
            }

            if (loanCaseRepository == null)
            {
               throw new ArgumentNullException("loanCaseRepository");
            }

            // Assignment happens only after all seventeen checks have passed, so a constructed
            // instance never holds a null collaborator.
            _dbContextScopeFactory = dbContextScopeFactory;
			_loanGuarantorRepository = loanGuarantorRepository;
            _loanCollateralRepository = loanCollateralRepository;
            _fixedDepositRepository = fixedDepositRepository;
            _fixedDepositPayableRepository = fixedDepositPayableRepository;
            _fixedDepositLienRepository = fixedDepositLienRepository;
            _microCreditGroupMemberRepository = microCreditGroupMemberRepository;
            _customerAccountAppService = customerAccountAppService;
            _loanProductAppService = loanProductAppService;
            _investmentProductAppService = investmentProductAppService;
            _customerAppService = customerAppService;
            _customerDocumentAppService = customerDocumentAppService;
            _journalEntryPostingService = journalEntryPostingService;
            _postingPeriodAppService = postingPeriodAppService;
            _employerAppService = employerAppService;
            _sqlCommandAppService = sqlCommandAppService;
            _loanCaseRepository = loanCaseRepository;
        }

        /// <summary>
        /// Creates one guarantor record and returns it read back as a DTO after saving; a null DTO
        /// returns null without opening a scope. Throws InvalidOperationException when the same
        /// customer already guarantees the same loanee and product with a Pending or Approved
        /// record.
        /// </summary>
        public LoanGuarantorDTO AddNewLoanGuarantor(LoanGuarantorDTO loanGuarantorDTO, ServiceHeader serviceHeader)
        {
            if (loanGuarantorDTO != null)
            {
                // The duplicate check, the loan case read and the insert all run in this one write
                // scope, which joins any scope the caller already has open.
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    // Reads every guarantor recorded for this loanee and loan product, across all
                    // loan cases. When LoaneeCustomerId is null, Guid.Empty is passed to the
                    // specification in its place.
                    var existingLoanGuarantors = _loanGuarantorRepository
                        .AllMatching(LoanGuarantorSpecifications.LoanGuarantorWithLoaneeCustomerIdAndLoanProductId(loanGuarantorDTO.LoaneeCustomerId.HasValue ? loanGuarantorDTO.LoaneeCustomerId.GetValueOrDefault() : Guid.Empty, loanGuarantorDTO.LoanProductId), serviceHeader);

                    // A duplicate is the same CustomerId on a record that is still Pending or
                    // Approved; a Removed record does not block re-adding. Example: customer C
                    // already guarantees loanee L on product P with status Removed, so adding C
                    // again for L and P succeeds.
                    if (existingLoanGuarantors != null && existingLoanGuarantors.Any(x=> ((LoanGuarantorStatus)x.Status).In(LoanGuarantorStatus.Pending, LoanGuarantorStatus.Approved) && x.CustomerId == loanGuarantorDTO.CustomerId))
                    {
                        throw new InvalidOperationException("Sorry, but the selected customer is already attached as a guarantor for the selected loan account!");
                    }

                    // The DTO's own ApprovalStatus is kept unless a loan case id is given, is
                    // non-empty and the case is found; then the case's loan product decides it.
                    if (loanGuarantorDTO.LoanCaseId.HasValue)
                    {
                        if (loanGuarantorDTO.LoanCaseId != Guid.Empty)
                        {
                            var loanCase = _loanCaseRepository.Get(loanGuarantorDTO.LoanCaseId.Value, serviceHeader);
                            if (loanCase != null)
                            {
                                // Convert.ToByte of a bool gives 1 for true and 0 for false. A
                                // product with EnableInteractiveGuarantorAlert on therefore yields
                                // ApprovalStatus 0, and one with it off yields 1.
                                loanGuarantorDTO.ApprovalStatus = Convert.ToByte(!loanCase.LoanProduct.EnableInteractiveGuarantorAlert);
                            }
                        }
                    }
                    
                   // Shares, amounts and the appraisal factor are passed through from the DTO;
                   // this method does not recompute or validate any of them.
                   var loanGuarantor = LoanGuarantorFactory.CreateLoanGuarantor(loanGuarantorDTO.CustomerId,
                                                                                loanGuarantorDTO.LoaneeCustomerId,
                                                                                loanGuarantorDTO.LoanProductId,
                                                                                loanGuarantorDTO.LoanCaseId,
                                                                                loanGuarantorDTO.TotalShares,
                                                                                loanGuarantorDTO.CommittedShares,
                                                                                loanGuarantorDTO.AmountGuaranteed,
                                                                                loanGuarantorDTO.AmountPledged,
                                                                                loanGuarantorDTO.AppraisalFactor,
                                                                                loanGuarantorDTO.ApprovalStatus);
                                                                                

                    // Status is forced to Approved whatever ApprovalStatus was chosen above. The
                    // new guarantee therefore counts toward CommittedShares and CurrentGuarantees
                    // in the evaluation methods at once.
                    loanGuarantor.Status = (byte)LoanGuarantorStatus.Approved;

                    this._loanGuarantorRepository.Add(loanGuarantor, serviceHeader);

                    // Saving before projection means the returned DTO is built from the entity as
                    // it stands after SaveChanges, not from the incoming DTO.
                    scope.SaveChanges(serviceHeader);

                    var result = loanGuarantor.ProjectedAs<LoanGuarantorDTO>();

                    return result;
                }
            }

            // Reached only when the incoming DTO is null.
            return null;
        }

        /// <summary>
        /// Overwrites a stored guarantor's fields with the DTO's values while keeping its stored
        /// Status and SerialNumber. Returns false for a null DTO, an empty Id or an Id that is not
        /// found; otherwise it returns the outcome of the save.
        /// </summary>
        public Boolean UpdateLoanGuarantor(LoanGuarantorDTO loanGuarantorDTO, ServiceHeader serviceHeader)
        {
            if (!(loanGuarantorDTO != null && loanGuarantorDTO.Id != Guid.Empty))
            {
                return false;
            }

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                var loanGuarantor = this._loanGuarantorRepository.Get(loanGuarantorDTO.Id, serviceHeader);
                if (loanGuarantor != null)
                {
                    // A fresh entity is built from the DTO and merged onto the stored one, instead
                    // of setting properties one by one. Every factory argument, ApprovalStatus
                    // included, therefore comes from the caller.
                    var newLoanGuarantor = LoanGuarantorFactory.CreateLoanGuarantor(loanGuarantorDTO.CustomerId,
                                                                                    loanGuarantorDTO.LoaneeCustomerId,
                                                                                    loanGuarantorDTO.LoanProductId,
                                                                                    loanGuarantorDTO.LoanCaseId,
                                                                                    loanGuarantorDTO.TotalShares,
                                                                                    loanGuarantorDTO.CommittedShares,
                                                                                    loanGuarantorDTO.AmountGuaranteed,
                                                                                    loanGuarantorDTO.AmountPledged,
                                                                                    loanGuarantorDTO.AppraisalFactor,
                                                                                    loanGuarantorDTO.ApprovalStatus);
                                                                                    
                    // Status and SerialNumber are copied from the stored record, so an edit
                    // through this method can never change them. Status changes go through the
                    // dedicated methods further down.
                    newLoanGuarantor.Status = loanGuarantor.Status;
                    newLoanGuarantor.SerialNumber = loanGuarantor.SerialNumber;

                    this._loanGuarantorRepository.Merge(loanGuarantor, newLoanGuarantor, serviceHeader);

                    // True whenever the save count is not negative, which includes a save that
                    // changed no rows.
                    return scope.SaveChanges(serviceHeader) >= 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Replaces a loan case's whole guarantor set: every existing record for the case is
        /// deleted, then one new record is added per DTO, all in one SaveChanges. A null list
        /// returns false without touching data; an empty list only deletes the existing set.
        /// </summary>
        public bool UpdateLoanGuarantors(Guid loanCaseId, List<LoanGuarantorDTO> loanGuarantors, ServiceHeader serviceHeader)
        {
            if (!(loanGuarantors != null))
            {
                return false;
            }

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                // The lookup returns DTOs, so each one is fetched again by Id below, because
                // Remove needs the entity itself.
                var loanGuarantorDTOs = FindLoanGuarantorsByLoanCaseId(loanCaseId, serviceHeader);
                if (loanGuarantorDTOs != null && loanGuarantorDTOs.Any())
                {
                    foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                    {
                        var loanGuarantor = _loanGuarantorRepository.Get(loanGuarantorDTO.Id, serviceHeader);
                        if (loanGuarantor != null)
                        {
                            // This is a physical delete, unlike RemoveLoanGuarantors, which only
                            // marks records Removed. The deleted records' serial numbers are not
                            // carried over to the new ones.
                            _loanGuarantorRepository.Remove(loanGuarantor, serviceHeader);
                        }
                    }
                }

                if (loanGuarantors.Any())
                {
                    // Defaults to 0 when the loan case is not found. When it is found, the value
                    // is 1 if the product's EnableInteractiveGuarantorAlert is off and 0 if it is
                    // on, the same rule as AddNewLoanGuarantor, and it applies to every new record
                    // in this call.
                    byte approvalStatus = 0;
                    var loanCase = _loanCaseRepository.Get(loanCaseId, serviceHeader);
                    if (loanCase != null)
                    {
                        approvalStatus = Convert.ToByte(!loanCase.LoanProduct.EnableInteractiveGuarantorAlert);
                    }

                    foreach (var loanGuarantorDTO in loanGuarantors)
                    {
                        // The loanCaseId argument is used in place of each DTO's LoanCaseId, so
                        // every new record is bound to this case even if a DTO names another.
                        var newLoanGuarantor = LoanGuarantorFactory.CreateLoanGuarantor(loanGuarantorDTO.CustomerId,
                                                                                        loanGuarantorDTO.LoaneeCustomerId,
                                                                                        loanGuarantorDTO.LoanProductId,
                                                                                        loanCaseId,
                                                                                        loanGuarantorDTO.TotalShares,
                                                                                        loanGuarantorDTO.CommittedShares,
                                                                                        loanGuarantorDTO.AmountGuaranteed,
                                                                                        loanGuarantorDTO.AmountPledged,
                                                                                        loanGuarantorDTO.AppraisalFactor,
                                                                                        approvalStatus);
                        // Unlike AddNewLoanGuarantor, the status comes from each DTO, so the
                        // caller decides whether the replacements start Pending or Approved.
                        newLoanGuarantor.Status = (byte) loanGuarantorDTO.Status;

                        this._loanGuarantorRepository.Add(newLoanGuarantor, serviceHeader);
                    }
                }

                // True when the save count is not negative, including a call that only deleted
                // records or changed nothing at all.
                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Soft-deletes guarantors by setting Status to Removed; the records stay and keep every
        /// other field. Ids that are not found are skipped silently. A null list returns false; an
        /// empty list saves nothing and returns the save result.
        /// </summary>
        public bool RemoveLoanGuarantors(List<LoanGuarantorDTO> loanGuarantorDTOs, ServiceHeader serviceHeader)
        {
            if (!(loanGuarantorDTOs != null))
            {
                return false;
            }

            using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
            {
                foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                {
                    var loanGuarantor = _loanGuarantorRepository.Get(loanGuarantorDTO.Id, serviceHeader);
                    if (loanGuarantor != null)
                    {
                        loanGuarantor.Status = (byte)LoanGuarantorStatus.Removed;
                    }
                }

                return scope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Returns null both for an empty Id and for an Id that is not found, so callers cannot
        /// tell the two apart.
        /// </summary>
        public LoanGuarantorDTO FindLoanGuarantor(Guid loanGuarantorId, ServiceHeader serviceHeader)
        {
            if (loanGuarantorId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanGuarantor = _loanGuarantorRepository.Get(loanGuarantorId, serviceHeader);
                    if (loanGuarantor != null)
                    {
                        return loanGuarantor.ProjectedAs<LoanGuarantorDTO>();
                    }

                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// If several records match the serial number, the first one the repository yields is
        /// returned.
        /// </summary>
        public LoanGuarantorDTO FindLoanGuarantorBySerialNumber(int serialNumber, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var loanGuarantorSpecification = LoanGuarantorSpecifications.LoanGuarantorWithSerialNumber(serialNumber);
                var loanGuarantors = _loanGuarantorRepository.AllMatching(loanGuarantorSpecification, serviceHeader);
                if (loanGuarantors != null && loanGuarantors.Any())
                {
                    return loanGuarantors.FirstOrDefault().ProjectedAs<LoanGuarantorDTO>();
                }
                return null;
            }
        }

        /// <summary>
        /// Lists the guarantees a customer has given. With includeOutstandingBalance, each
        /// guarantee that is not Removed gets the balances of the loanee's account for that loan
        /// case. With filterClearedLoans only guarantees still in force are returned, unsorted;
        /// otherwise all are returned ordered by Status. Returns null for an empty id or no match.
        /// </summary>
        public List<LoanGuarantorDTO> FindLoanGuarantorsByCustomerId(Guid customerId, Boolean includeOutstandingBalance, Boolean filterClearedLoans, ServiceHeader serviceHeader)
        {
            if (customerId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanGuarantorSpecification = LoanGuarantorSpecifications.LoanGuarantorWithCustomerId(customerId);

                    var loanGuarantors = _loanGuarantorRepository.AllMatching(loanGuarantorSpecification, serviceHeader);
                    if (loanGuarantors != null && loanGuarantors.Any())
                    {
                        var loanGuarantorDTOs = loanGuarantors.ProjectedAsCollection<LoanGuarantorDTO>();

                        if (loanGuarantorDTOs != null && loanGuarantorDTOs.Any())
                        {
                            // This if has no braces, so it governs the whole foreach below, and
                            // balances are fetched only when includeOutstandingBalance is true.
                            // The cleared-loan filter after it runs either way and reads
                            // LoanBalanceOutstanding as it then stands.
                            if (includeOutstandingBalance)
                            foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                            {
                                // Removed guarantees are skipped, so no account lookup is spent on
                                // them; their balance fields keep whatever the projection gave
                                // them.
                                if (!((LoanGuarantorStatus)loanGuarantorDTO.Status).In(LoanGuarantorStatus.Removed))
                                {
                                    // Get Target Product Level For Calculation of Outstanding Balances
                                    if (loanGuarantorDTO.LoaneeCustomerId.HasValue)
                                    {
                                        // Finds the loanee's accounts whose target product is this
                                        // guarantee's loan product; the loanee may hold several,
                                        // one per loan case.
                                        var loaneeCustomerAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(loanGuarantorDTO.LoaneeCustomerId.Value, loanGuarantorDTO.LoanProductId, serviceHeader);
                                        if (loaneeCustomerAccountDTOs != null && loaneeCustomerAccountDTOs.Any())
                                        {
                                            // The account is matched on LoanCaseId. A guarantee
                                            // with a null LoanCaseId matches the first account
                                            // whose LoanCaseId is also null, because equality on
                                            // two null nullables is true in C#.
                                            var loaneeCustomerAccountDTO = loaneeCustomerAccountDTOs.FirstOrDefault(x=> x.LoanCaseId == loanGuarantorDTO.LoanCaseId);
                                            if (loaneeCustomerAccountDTO != null)
                                            {
                                                // Balances are fetched for this one account just
                                                // before they are copied, so each enriched guarantee
                                                // costs one account lookup and one balance lookup.
                                                _customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { loaneeCustomerAccountDTO }, serviceHeader);
                                                // Fourteen loan figures are copied one to one from
                                                // the loanee's account onto the guarantee. The same
                                                // block appears in
                                                // FindLoanGuarantorsByLoaneeCustomerId and in the
                                                // private EvaluateLoanGuarantorCommitments, so a new
                                                // field has to be added in all three.
                                                loanGuarantorDTO.LoanBalanceOutstanding = loaneeCustomerAccountDTO.BookBalance;
                                                loanGuarantorDTO.LoanPrincipalBalanceOutstanding = loaneeCustomerAccountDTO.PrincipalBalance;
                                                loanGuarantorDTO.LoanInterestBalanceOutstanding = loaneeCustomerAccountDTO.InterestBalance;
                                                loanGuarantorDTO.LoanLastPayment = loaneeCustomerAccountDTO.LoanLastPayment;
                                                loanGuarantorDTO.LoanLastPrincipalPayment = loaneeCustomerAccountDTO.LoanLastPrincipalPayment;
                                                loanGuarantorDTO.LoanLastInterestPayment = loaneeCustomerAccountDTO.LoanLastInterestPayment;
                                                loanGuarantorDTO.LoanLastPaymentDueDate = loaneeCustomerAccountDTO.LoanLastPaymentDueDate;
                                                loanGuarantorDTO.LoanBalanceExpected = loaneeCustomerAccountDTO.LoanBalanceExpected;
                                                loanGuarantorDTO.LoanPrepaidAmount = loaneeCustomerAccountDTO.LoanPrepaidAmount;
                                                loanGuarantorDTO.LoanDefaultAmount = loaneeCustomerAccountDTO.LoanDefaultAmount;
                                                loanGuarantorDTO.LoanDefaultTimeline = loaneeCustomerAccountDTO.LoanDefaultTimeline;
                                                loanGuarantorDTO.LoanClassification = loaneeCustomerAccountDTO.LoanClassification;
                                                loanGuarantorDTO.LoanLossProvisionPercentage = loaneeCustomerAccountDTO.LoanLossProvisionPercentage;
                                                loanGuarantorDTO.LoanLossProvisionAmount = loaneeCustomerAccountDTO.LoanLossProvisionAmount;
                                            }
                                        }
                                    }
                                }
                            }

                            //Filter Cleared Loans (Those that have been active in the past)
                            if (filterClearedLoans)
                            {
                                // Keeps only guarantees that still bind the guarantor: status
                                // Pending or Approved, and, on an Active loan case, a loan that
                                // still has a balance owed.
                                var results = new List<LoanGuarantorDTO>();

                                foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                                {
                                    if (((LoanGuarantorStatus)loanGuarantorDTO.Status).In(LoanGuarantorStatus.Pending, LoanGuarantorStatus.Approved))
                                    {
                                        if (loanGuarantorDTO.LoanCaseId.HasValue)
                                        {
                                            // Only an Active case is checked for a balance; a case
                                            // in any other status is kept as long as the guarantee
                                            // itself is Pending or Approved.
                                            if (((LoanCaseStatus)loanGuarantorDTO.LoanCaseStatus).In(LoanCaseStatus.Active))
                                            {
                                                if (loanGuarantorDTO.LoanBalanceOutstanding.HasValue)
                                                {
                                                    // value * -1 > 0 holds only for a negative balance,
                                                    // which is how an owed loan balance appears
                                                    // throughout this class. Example:
                                                    // LoanBalanceOutstanding -2500 gives 2500 > 0 and is
                                                    // kept, while 0 or +100 is dropped; a null balance
                                                    // fails the HasValue check above and is dropped too.
                                                    if (loanGuarantorDTO.LoanBalanceOutstanding.Value * -1 > 0)
                                                    {
                                                        results.Add(loanGuarantorDTO);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                results.Add(loanGuarantorDTO);
                                            }
                                        }
                                        else
                                        {
                                            // A guarantee with no loan case has no case status or
                                            // balance to test, so it is kept.
                                            results.Add(loanGuarantorDTO);
                                        }
                                    }
                                }

                                // The filtered list keeps the repository's order and is not sorted
                                // by Status, unlike the unfiltered return below.
                                return results;
                            }

                            return loanGuarantorDTOs.OrderBy(x => x.Status).ToList();
                        }
                        return null;
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Paged search by customer and free text. The repository sorts on SequentialId before
        /// paging, and the page is then re-sorted by Status in memory, so Status order holds only
        /// within one page. ItemsCount is passed through from the repository unchanged.
        /// </summary>
        public PageCollectionInfo<LoanGuarantorDTO> FindLoanGuarantorsByCustomerId(Guid customerId, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var loanGuarantorSpecification = LoanGuarantorSpecifications.LoanGuarantorWithCustomerIdAndText(customerId, text);

                var sortingFields = new List<string> { "SequentialId" };
                // The sort field and the boolean flag go straight to the repository; pageIndex and
                // pageSize are not validated here.
                var loanGuarantors = _loanGuarantorRepository.AllMatchingPaged(loanGuarantorSpecification, pageIndex, pageSize, sortingFields, true, serviceHeader);
                if (loanGuarantors != null)
                {
                    var loanGuarantorDTOs = loanGuarantors.PageCollection.ProjectedAsCollection<LoanGuarantorDTO>();
                    var count = loanGuarantors.ItemsCount;

                    var pageCollection = new PageCollectionInfo<LoanGuarantorDTO>
                                         {
                                             PageCollection = loanGuarantorDTOs.OrderBy(x=> x.Status).ToList(),
                                             ItemsCount = count
                                         };
                    return pageCollection;
                }
                return null;
            }
        }

        /// <summary>
        /// Same as the overload above with a status filter added; the status arrives as an Int32
        /// and is handed to the specification without being checked against LoanGuarantorStatus.
        /// </summary>
        public PageCollectionInfo<LoanGuarantorDTO> FindLoanGuarantorsByCustomerId(Guid customerId, Int32 loanGuarantorStatus, String text, Int32 pageIndex, Int32 pageSize, ServiceHeader serviceHeader)
        {
            using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
            {
                var loanGuarantorSpecification = LoanGuarantorSpecifications.LoanGuarantorWithCustomerIdLoanGuarantorStatusAndText(customerId, loanGuarantorStatus, text);

                var sortingFields = new List<string> { "SequentialId" };
                var loanGuarantors = _loanGuarantorRepository.AllMatchingPaged(loanGuarantorSpecification, pageIndex, pageSize, sortingFields, true, serviceHeader);
                if (loanGuarantors != null)
                {
                    var loanGuarantorDTOs = loanGuarantors.PageCollection.ProjectedAsCollection<LoanGuarantorDTO>();
                    var count = loanGuarantors.ItemsCount;

                    var pageCollection = new PageCollectionInfo<LoanGuarantorDTO>
                    {
                        PageCollection = loanGuarantorDTOs.OrderBy(x => x.Status).ToList(),
                        ItemsCount = count
                    };
                    return pageCollection;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the guarantors of one loan case ordered by Status, or null for an empty id or no
        /// match. With evaluateCommitments, each guarantor whose status is neither Removed nor
        /// Pending also gets its commitment figures and the loanee's loan balances filled in.
        /// </summary>
        public List<LoanGuarantorDTO> FindLoanGuarantorsByLoanCaseId(Guid loanCaseId, ServiceHeader serviceHeader, bool evaluateCommitments = false)
        {
            if (loanCaseId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanGuarantorSpecification = LoanGuarantorSpecifications.LoanGuarantorWithLoanCaseId(loanCaseId);

                    var loanGuarantors = _loanGuarantorRepository.AllMatching(loanGuarantorSpecification, serviceHeader);
                    if (loanGuarantors != null && loanGuarantors.Any())
                    {
                        var result = loanGuarantors.ProjectedAsCollection<LoanGuarantorDTO>();

                        // Enrichment happens on the projected DTOs before sorting, so the sort by
                        // Status is unaffected by it.
                        if (evaluateCommitments)
                        {
                            EvaluateLoanGuarantorCommitments(result, serviceHeader);
                        }

                        return result.OrderBy(x => x.Status).ToList();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Lists the guarantors who back one loanee. Unlike the customer-side lookup, balances come
        /// from one fetch of all the loanee's accounts. filterClearedLoans defaults to true, so a
        /// caller who omits it gets only guarantees still in force.
        /// </summary>
        public List<LoanGuarantorDTO> FindLoanGuarantorsByLoaneeCustomerId(Guid loaneeCustomerId, Boolean includeOutstandingBalance, ServiceHeader serviceHeader, Boolean filterClearedLoans = true)
        {
            if (loaneeCustomerId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanGuarantorSpecification = LoanGuarantorSpecifications.LoanGuarantorWithLoaneeCustomerId(loaneeCustomerId);

                    var loanGuarantors = _loanGuarantorRepository.AllMatching(loanGuarantorSpecification, serviceHeader);
                    if (loanGuarantors != null && loanGuarantors.Any())
                    {
                        var loanGuarantorDTOs = loanGuarantors.ProjectedAsCollection<LoanGuarantorDTO>();

                        if ((loanGuarantorDTOs != null && loanGuarantorDTOs.Any()) && includeOutstandingBalance)
                        {
                            // One call fetches the loanee's accounts for all guarantees at once,
                            // instead of one lookup per guarantee as in
                            // FindLoanGuarantorsByCustomerId; the guarantee's loan product plays
                            // no part in the match below.
                            var customerAccountDTOsPageCollectionInfo = _customerAccountAppService.FindCustomerAccountsByCustomerId(loaneeCustomerId, includeOutstandingBalance, false, 0, serviceHeader);

                            if (customerAccountDTOsPageCollectionInfo != null && customerAccountDTOsPageCollectionInfo.PageCollection != null && customerAccountDTOsPageCollectionInfo.PageCollection.Any())
                            {
                                foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                                {
                                    // Get Target Product Level For Calculation of Outstanding Balances
                                    var loaneeCustomerAccountDTO = customerAccountDTOsPageCollectionInfo.PageCollection.FirstOrDefault(x => x.LoanCaseId == loanGuarantorDTO.LoanCaseId);
                                    // Only LoanCaseId links a guarantee to an account here. Two
                                    // guarantees with null case ids therefore both take the first
                                    // account whose LoanCaseId is null.
                                    if (loaneeCustomerAccountDTO != null)
                                    {
                                        loanGuarantorDTO.LoanBalanceOutstanding = loaneeCustomerAccountDTO.BookBalance;
                                        loanGuarantorDTO.LoanPrincipalBalanceOutstanding = loaneeCustomerAccountDTO.PrincipalBalance;
                                        loanGuarantorDTO.LoanInterestBalanceOutstanding = loaneeCustomerAccountDTO.InterestBalance;
                                        loanGuarantorDTO.LoanLastPayment = loaneeCustomerAccountDTO.LoanLastPayment;
                                        loanGuarantorDTO.LoanLastPrincipalPayment = loaneeCustomerAccountDTO.LoanLastPrincipalPayment;
                                        loanGuarantorDTO.LoanLastInterestPayment = loaneeCustomerAccountDTO.LoanLastInterestPayment;
                                        loanGuarantorDTO.LoanLastPaymentDueDate = loaneeCustomerAccountDTO.LoanLastPaymentDueDate;
                                        loanGuarantorDTO.LoanBalanceExpected = loaneeCustomerAccountDTO.LoanBalanceExpected;
                                        loanGuarantorDTO.LoanPrepaidAmount = loaneeCustomerAccountDTO.LoanPrepaidAmount;
                                        loanGuarantorDTO.LoanDefaultAmount = loaneeCustomerAccountDTO.LoanDefaultAmount;
                                        loanGuarantorDTO.LoanDefaultTimeline = loaneeCustomerAccountDTO.LoanDefaultTimeline;
                                        loanGuarantorDTO.LoanClassification = loaneeCustomerAccountDTO.LoanClassification;
                                        loanGuarantorDTO.LoanLossProvisionPercentage = loaneeCustomerAccountDTO.LoanLossProvisionPercentage;
                                        loanGuarantorDTO.LoanLossProvisionAmount = loaneeCustomerAccountDTO.LoanLossProvisionAmount;
                                    }
                                }
                            }
                        }

                        //Filter Cleared Loans (Those that have been active in the past)
                        if (filterClearedLoans)
                        {
                            // Same rule as in FindLoanGuarantorsByCustomerId: Pending or Approved,
                            // and an Active case only while its balance is negative. Removed
                            // guarantees were enriched above but are dropped here.
                            var results = new List<LoanGuarantorDTO>();

                            foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                            {
                                if (((LoanGuarantorStatus)loanGuarantorDTO.Status).In(LoanGuarantorStatus.Pending, LoanGuarantorStatus.Approved))
                                {
                                    if (loanGuarantorDTO.LoanCaseId.HasValue)
                                    {
                                        if (((LoanCaseStatus)loanGuarantorDTO.LoanCaseStatus).In(LoanCaseStatus.Active))
                                        {
                                            if (loanGuarantorDTO.LoanBalanceOutstanding.HasValue)
                                            {
                                                if (loanGuarantorDTO.LoanBalanceOutstanding.Value * -1 > 0)
                                                {
                                                    results.Add(loanGuarantorDTO);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            results.Add(loanGuarantorDTO);
                                        }
                                    }
                                    else
                                    {
                                        results.Add(loanGuarantorDTO);
                                    }
                                }
                            }

                            return results;
                        }

                        // Reached only when filterClearedLoans is false; every guarantee is
                        // returned, ordered by Status.
                        return loanGuarantorDTOs.OrderBy(x => x.Status).ToList();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Guarantors for one loanee and loan product across all loan cases, ordered by Status;
        /// both ids must be non-empty or null is returned. EvaluateLoanGuaranteeTypes calls this
        /// without evaluateCommitments and reads a null result as no guarantors at all.
        /// </summary>
        public List<LoanGuarantorDTO> FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(Guid loaneeCustomerId, Guid loanProductId, ServiceHeader serviceHeader, bool evaluateCommitments = false)
        {
            if (loaneeCustomerId != Guid.Empty && loanProductId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanGuarantorSpecification = LoanGuarantorSpecifications.LoanGuarantorWithLoaneeCustomerIdAndLoanProductId(loaneeCustomerId, loanProductId);

                    var loanGuarantors = _loanGuarantorRepository.AllMatching(loanGuarantorSpecification, serviceHeader);
                    if (loanGuarantors != null && loanGuarantors.Any())
                    {
                        var result = loanGuarantors.ProjectedAsCollection<LoanGuarantorDTO>();

                        if (evaluateCommitments)
                        {
                            EvaluateLoanGuarantorCommitments(result, serviceHeader);
                        }

                        return result.OrderBy(x => x.Status).ToList();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first guarantor the specification treats as pending for this case and
        /// customer, or null when either id is empty or nothing matches.
        /// </summary>
        public LoanGuarantorDTO FindPendingLoanGuarantorByLoanCaseIdAndCustomerId(Guid loanCaseId, Guid customerId, ServiceHeader serviceHeader)
        {
            if ((loanCaseId != Guid.Empty) && (customerId != Guid.Empty))
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanGuarantorSpecification = LoanGuarantorSpecifications.PendingLoanGuarantorWithLoanCaseIdAndCustomerId(loanCaseId, customerId);

                    var loanGuarantors = _loanGuarantorRepository.AllMatching(loanGuarantorSpecification, serviceHeader);
                    var result = loanGuarantors != null && loanGuarantors.Any()
                               ? loanGuarantors.FirstOrDefault().ProjectedAs<LoanGuarantorDTO>()
                               : null;
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Status, loan case and the self-guarantee exclusion are all applied by the specification.
        /// This method only checks that the loanee and product ids are non-empty and sorts the
        /// result by Status.
        /// </summary>
        public List<LoanGuarantorDTO> FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(Guid loaneeCustomerId, Guid loanProductId, Guid loanCaseId, int loanGuarantorStatus, Boolean excludeSelfGuarantee, ServiceHeader serviceHeader)
        {
            if (loaneeCustomerId != Guid.Empty && loanProductId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanGuarantorSpecification = LoanGuarantorSpecifications.LoanGuarantorWithLoaneeCustomerIdAndLoanProductIdAndStatus(loaneeCustomerId, 
                                                                                                                                            loanProductId,
                                                                                                                                            loanCaseId,
                                                                                                                                            loanGuarantorStatus,
                                                                                                                                            excludeSelfGuarantee);

                    var loanGuarantors = _loanGuarantorRepository.AllMatching(loanGuarantorSpecification, serviceHeader);
                    if (loanGuarantors != null && loanGuarantors.Any())
                    {
                        return loanGuarantors.ProjectedAsCollection<LoanGuarantorDTO>().OrderBy(x => x.Status).ToList();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Collateral is looked up by the loanee's customer id and loan product; no balances or
        /// statuses are added, and the list is returned unsorted.
        /// </summary>
        public List<LoanCollateralDTO> FindLoanCollateralsByLoaneeCustomerIdAndLoanProductId(Guid loaneeCustomerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            if (loaneeCustomerId != Guid.Empty && loanProductId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanCollateralSpecification = LoanCollateralSpecifications.LoanCollateralWithCustomerIdAndLoanProductId(loaneeCustomerId, loanProductId);

                    var loanCollaterals = _loanCollateralRepository.AllMatching(loanCollateralSpecification, serviceHeader);
                    if (loanCollaterals != null && loanCollaterals.Any())
                    {
                        return loanCollaterals.ProjectedAsCollection<LoanCollateralDTO>();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Used by the release and attach methods to find the customer documents whose collateral
        /// status they change.
        /// </summary>
        public List<LoanCollateralDTO> FindLoanCollateralsByLoanCaseId(Guid loanCaseId, ServiceHeader serviceHeader)
        {
            if (loanCaseId != Guid.Empty)
            {
                using (var scope = _dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var loanCollateralSpecification = LoanCollateralSpecifications.LoanCollateralWithLoanCaseId(loanCaseId);

                    var loanCollaterals = _loanCollateralRepository.AllMatching(loanCollateralSpecification, serviceHeader);
                    if (loanCollaterals != null && loanCollaterals.Any())
                    {
                        return loanCollaterals.ProjectedAsCollection<LoanCollateralDTO>();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Frees the securities tied to a loan case in three steps. Guarantor statuses are flipped
        /// and saved, each linked collateral document is set to Released, and each fixed deposit
        /// under lien is made Active and unlocked. result is overwritten by each guarantor save or
        /// collateral update that runs, so it reports the last of them; the fixed-deposit step
        /// never sets it.
        /// </summary>
        public Boolean ReleaseLoanCaseGuarantors(Guid loanCaseId, ServiceHeader serviceHeader)
        {
			Boolean result = false;

            //Deal With Loan Guarantors
            var loanGuarantorDTOs = FindLoanGuarantorsByLoanCaseId(loanCaseId, serviceHeader);
            // The lookup returns null for an empty or unknown case, which skips the guarantor step
            // and goes straight to collateral.
            if (loanGuarantorDTOs != null && loanGuarantorDTOs.Any())
            {
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                    {
                        var loanGuarantor = _loanGuarantorRepository.Get(loanGuarantorDTO.Id, serviceHeader);
                        if (loanGuarantor != null)
                        {
                               // The replacement entity is rebuilt from the DTO just read, so the
                               // merge rewrites the other fields with their current values and
                               // changes only Status.
                               var newLoanGuarantor = LoanGuarantorFactory.CreateLoanGuarantor(loanGuarantorDTO.CustomerId,
                                                                                                loanGuarantorDTO.LoaneeCustomerId,
                                                                                                loanGuarantorDTO.LoanProductId,
                                                                                                loanGuarantorDTO.LoanCaseId,
                                                                                                loanGuarantorDTO.TotalShares,
                                                                                                loanGuarantorDTO.CommittedShares,
                                                                                                loanGuarantorDTO.AmountGuaranteed,
                                                                                                loanGuarantorDTO.AmountPledged,
                                                                                                loanGuarantorDTO.AppraisalFactor,
                                                                                                loanGuarantorDTO.ApprovalStatus);

                            // Approved becomes Removed and Removed becomes Pending. Pending and
                            // any other status get no assignment here, so the new entity keeps
                            // whatever status the factory gave it.
                            switch ((LoanGuarantorStatus) loanGuarantor.Status)
                            {
                                case LoanGuarantorStatus.Approved:
                                    newLoanGuarantor.Status = (byte)LoanGuarantorStatus.Removed;
                                    break;
                                case LoanGuarantorStatus.Removed:
                                    newLoanGuarantor.Status = (byte)LoanGuarantorStatus.Pending;
                                    break;
                            }

                            // SerialNumber is carried over so the merge does not replace the
                            // stored number with the factory's value.
                            newLoanGuarantor.SerialNumber = loanGuarantor.SerialNumber;

                            this._loanGuarantorRepository.Merge(loanGuarantor, newLoanGuarantor, serviceHeader);
                        }
                    }

                    // Uses > 0 rather than >= 0, so a save that changed no rows reports false at
                    // this point.
                    result = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            //Deal With Loan Collaterals
            var loanCollateralDTOs = FindLoanCollateralsByLoanCaseId(loanCaseId, serviceHeader);
            if (loanCollateralDTOs != null && loanCollateralDTOs.Any())
            {
                foreach (var loanCollateralDTO in loanCollateralDTOs)
                {
                    // Each call overwrites result, so after the loop it holds only the last
                    // document's outcome.
                    result = _customerDocumentAppService.UpdateCollateralStatus(loanCollateralDTO.CustomerDocumentId, (Byte) CollateralStatus.Released, serviceHeader);
                }
            }

            //Deal With Fixed Deposit Liens
            var fixedDepositLienDTOs = FindFixedDepositLiensByLoanCaseId(loanCaseId, serviceHeader);
            if (fixedDepositLienDTOs != null && fixedDepositLienDTOs.Any())
            {
                foreach (var fixedDepositLienDTO in fixedDepositLienDTOs)
                {
                    var fixedDeposit = _fixedDepositRepository.Get(fixedDepositLienDTO.FixedDepositId, serviceHeader);
                    // Only deposits still marked Lien are released; a deposit in any other status
                    // is left as it is. Example: the case has two liens and one deposit is already
                    // Active, so only the other deposit changes.
                    if (fixedDeposit != null && fixedDeposit.Status == (byte)FixedDepositStatus.Lien)
                    {
                        fixedDeposit.Status = (byte)FixedDepositStatus.Active;
                        // The status change and UnLock go together here, matching the Lien status
                        // and Lock pairing in AttachLoanCaseGuarantors.
                        fixedDeposit.UnLock();
                    }
                }
            }
			
            return result;
        }

        /// <summary>
        /// Reverses ReleaseLoanCaseGuarantors. Every guarantor of the case is set Approved, each
        /// collateral document is Locked, and each liened fixed deposit that is under lien or
        /// Active is put under lien and locked. result follows the same overwrite pattern as in the
        /// release method.
        /// </summary>
        public Boolean AttachLoanCaseGuarantors(Guid loanCaseId, ServiceHeader serviceHeader)
        {
			Boolean result = false;
			
            //Deal With Loan Guarantors
            var loanGuarantorDTOs = FindLoanGuarantorsByLoanCaseId(loanCaseId, serviceHeader);
            if (loanGuarantorDTOs != null && loanGuarantorDTOs.Any())
            {
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                    {
                        var loanGuarantor = _loanGuarantorRepository.Get(loanGuarantorDTO.Id, serviceHeader);
                        if (loanGuarantor != null)
                        {
                               var newLoanGuarantor = LoanGuarantorFactory.CreateLoanGuarantor(loanGuarantorDTO.CustomerId,
                                                                                                loanGuarantorDTO.LoaneeCustomerId,
                                                                                                loanGuarantorDTO.LoanProductId,
                                                                                                loanGuarantorDTO.LoanCaseId,
                                                                                                loanGuarantorDTO.TotalShares,
                                                                                                loanGuarantorDTO.CommittedShares,
                                                                                                loanGuarantorDTO.AmountGuaranteed,
                                                                                                loanGuarantorDTO.AmountPledged,
                                                                                                loanGuarantorDTO.AppraisalFactor,
                                                                                                loanGuarantorDTO.ApprovalStatus);
                            // Every guarantor becomes Approved whatever its previous status,
                            // Removed and Pending included, so attaching after a release restores
                            // all of them.
                            newLoanGuarantor.Status = (byte)LoanGuarantorStatus.Approved;
                            newLoanGuarantor.SerialNumber = loanGuarantor.SerialNumber;

                            _loanGuarantorRepository.Merge(loanGuarantor, newLoanGuarantor, serviceHeader);
                        }
                    }

                    // As in the release method, true needs at least one changed row.
                    result = scope.SaveChanges(serviceHeader) > 0;
                }
            }

            //Deal With Loan Collaterals
            var loanCollateralDTOs = FindLoanCollateralsByLoanCaseId(loanCaseId, serviceHeader);
            if (loanCollateralDTOs != null && loanCollateralDTOs.Any())
            {
                foreach (var loanCollateralDTO in loanCollateralDTOs)
                {
                    // Each document update overwrites result, so only the last one counts.
                    result = _customerDocumentAppService.UpdateCollateralStatus(loanCollateralDTO.CustomerDocumentId, (Byte)CollateralStatus.Locked, serviceHeader);
                }
            }

            //Deal With Fixed Deposit Liens
            var fixedDepositLienDTOs = FindFixedDepositLiensByLoanCaseId(loanCaseId, serviceHeader);
            if (fixedDepositLienDTOs != null && fixedDepositLienDTOs.Any())
            {
                foreach (var fixedDepositLienDTO in fixedDepositLienDTOs)
                {
                    var fixedDeposit = this._fixedDepositRepository.Get(fixedDepositLienDTO.FixedDepositId, serviceHeader);
                    if (fixedDeposit != null && (fixedDeposit.Status == (byte)FixedDepositStatus.Lien || fixedDeposit.Status == (byte)FixedDepositStatus.Active))
                    {
                        // Deposits under lien, or released back to Active, are placed under lien
                        // and locked again.
                        fixedDeposit.Status = (byte)FixedDepositStatus.Lien;
                        // Lock is paired with setting Lien, the mirror of the UnLock call in
                        // ReleaseLoanCaseGuarantors.
                        fixedDeposit.Lock();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Links each fixed deposit on lien for the account's loan case to the loan account by
        /// adding one FixedDepositPayable per lien. Nothing happens when the DTO is null, has no
        /// LoanCaseId, or the case has no liens.
        /// </summary>
        public Boolean UpdateFixedDepositPayables(CustomerAccountDTO customerAccountDTO, ServiceHeader serviceHeader)
        {
			var result = false;
			if (customerAccountDTO != null)
            {
                if (customerAccountDTO.LoanCaseId.HasValue)
                {
                    var fixedDepositLienDTOs = FindFixedDepositLiensByLoanCaseId(customerAccountDTO.LoanCaseId.Value, serviceHeader);
                    if (fixedDepositLienDTOs != null && fixedDepositLienDTOs.Any())
                    {
                        foreach (var fixedDepositLienDTO in fixedDepositLienDTOs)
                        {
                            // The payable pairs the deposit id taken from the lien with the loan
                            // account's own Id, not with the loan case id.
                            var fixedDepositPayable = FixedDepositPayableFactory.CreateFixedDepositPayable(
                                fixedDepositLienDTO.FixedDepositId,
                                customerAccountDTO.Id);

                            // One payable is added per lien, so a deposit that appears on two
                            // liens for the case gets two payables.
                            _fixedDepositPayableRepository.Add(fixedDepositPayable, serviceHeader);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Re-approves the loanee's guarantees on every loan case other than the given one. Returns
        /// false when the lookup returns no guarantees; otherwise it returns the outcome of the
        /// save.
        /// </summary>
        public bool AttachPartiallyReleasedGuarantors(Guid loanCaseId, Guid loaneeCustomerId, ServiceHeader serviceHeader)
        {
			bool result = false;
			
            // Called with includeOutstandingBalance true and the default filterClearedLoans. Only
            // Pending or Approved guarantees reach the loop, and those on an Active case only
            // while that loan still shows a negative balance.
            var loanGuarantorDTOs = FindLoanGuarantorsByLoaneeCustomerId(loaneeCustomerId, true, serviceHeader);
            if (loanGuarantorDTOs != null && loanGuarantorDTOs.Any())
            {
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                    {
                        if (loanGuarantorDTO.LoanCaseId.HasValue)
                        {
                            // Guarantees on the case named by loanCaseId are skipped; guarantees
                            // with no loan case at all are still processed.
                            if (loanGuarantorDTO.LoanCaseId == loanCaseId)
                            {
                                continue;
                            }
                        }

                        // Pending and Removed guarantees become Approved; Approved ones are left
                        // as they are.
                        if (((LoanGuarantorStatus)loanGuarantorDTO.Status).In(LoanGuarantorStatus.Removed, LoanGuarantorStatus.Pending))
                        {
                            var loanGuarantor = _loanGuarantorRepository.Get(loanGuarantorDTO.Id, serviceHeader);
                            if (loanGuarantor != null)
                            {
                                loanGuarantor.Status = (byte) LoanGuarantorStatus.Approved;
                            }
                        }
                    }

                    // True whenever the save count is not negative, including when no status
                    // changed.
                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Flips each listed guarantor between Approved and Pending; any other status, such as
        /// Removed, is left alone. Running it twice on the same list restores the original
        /// statuses.
        /// </summary>
        public bool ToggleReleaseLoanGuarantors(List<LoanGuarantorDTO> loanGuarantorDTOs, ServiceHeader serviceHeader)
        {
			var result = false;
			
            if (loanGuarantorDTOs != null && loanGuarantorDTOs.Any())
            {
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (var customerLoanGuarantorDTO in loanGuarantorDTOs)
                    {
                        var customerLoanGuarantor = _loanGuarantorRepository.Get(customerLoanGuarantorDTO.Id, serviceHeader);
                        if (customerLoanGuarantor != null)
                        {
                            // The switch reads the entity fetched from the repository, so a stale
                            // Status on the incoming DTO does not decide the direction of the
                            // flip.
                            switch ((LoanGuarantorStatus) customerLoanGuarantor.Status)
                            {
                                case LoanGuarantorStatus.Approved:
                                    customerLoanGuarantor.Status = (byte)LoanGuarantorStatus.Pending;
                                    break;
                                case LoanGuarantorStatus.Pending:
                                    customerLoanGuarantor.Status = (byte)LoanGuarantorStatus.Approved;
                                    break;
                            }
                        }
                    }

                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Moves every guarantor of a loan case onto loanProductId, touching only records whose
        /// product differs. Returns false when the case has no guarantors.
        /// </summary>
        public bool SynchroizeGuarantorsLoanProduct(Guid loanCaseId, Guid loanProductId, ServiceHeader serviceHeader)
        {
			var result = false;
			
            var loanGuarantors = FindLoanGuarantorsByLoanCaseId(loanCaseId, serviceHeader);
            if (loanGuarantors != null && loanGuarantors.Any())
            {
                using (var scope = _dbContextScopeFactory.Create(DbContextScopeOption.JoinExisting))
                {
                    foreach (var loanGuarantorDTO in loanGuarantors)
                    {
                        // Comparing against the DTO first avoids fetching entities that already
                        // carry the right product.
                        if (loanGuarantorDTO.LoanProductId != loanProductId)
                        {
                            var loanGuarantor = _loanGuarantorRepository.Get(loanGuarantorDTO.Id, serviceHeader);
                            if (loanGuarantor != null)
                            {
                                loanGuarantor.LoanProductId = loanProductId;
                            }
                        }
                    }

                    result = scope.SaveChanges(serviceHeader) >= 0;
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a loanee's appraisal figures for a loan product: shares committed as a guarantor,
        /// guaranteed outstanding balances in the same product section, total investment shares,
        /// and an appraisal factor with a divisor. The factor starts from the product's multiplier
        /// and may be replaced in turn by a membership exemption, an auxiliary band and a
        /// microcredit loan cycle, the last applicable one winning. Returns null when the product
        /// is not found or customerId is empty.
        /// </summary>
        public LoaneeEvaluationDTO EvaluateLoaneeCommitments(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            var loanProductDTO = _loanProductAppService.FindLoanProduct(loanProductId, serviceHeader);
            if (loanProductDTO != null)
            {
                if (customerId != Guid.Empty)
                {
                    // OustandingBalancesDivisor starts at 1 and changes only when an auxiliary
                    // appraisal factor band matches further down.
                    var loaneeEvaluationDTO = new LoaneeEvaluationDTO
                                              {
                                                AppraisalFactor = loanProductDTO.LoanRegistrationInvestmentsMultiplier,
                                                OustandingBalancesDivisor = 1
                                              };

                    // Evaluate Other Guarantors Of This Loanee As Per Similar Loan Product Classification
                    var customerLoanGuarantors = FindLoanGuarantorsByCustomerId(customerId, true, true, serviceHeader);
                    // The loanee's own guarantees of other loans are read with balances and with
                    // cleared loans filtered out, so only Pending or Approved guarantees still in
                    // force count.
                    if (customerLoanGuarantors != null && customerLoanGuarantors.Any())
                    {
                        // Committed shares are the sum of AmountGuaranteed over Approved
                        // guarantees only. Example: approved guarantees of 10000 and 5000 plus a
                        // pending one of 7000 give 15000.
                        loaneeEvaluationDTO.CommittedShares = customerLoanGuarantors
                            .Where(x => x.Status == (byte) LoanGuarantorStatus.Approved)
                            .Sum(x => x.AmountGuaranteed);

                        // Outstanding balances are summed for guarantees whose loan product is in
                        // the same section as this product, Pending and Approved alike. A null
                        // balance counts as 0, and owed balances are negative, so owed amounts add
                        // up as negative numbers.
                        loaneeEvaluationDTO.GuaranteedOutstandingBalances = customerLoanGuarantors
                            .Where(y => y.LoanProductLoanRegistrationLoanProductSection == loanProductDTO.LoanRegistrationLoanProductSection)
                            .Sum(x => x.LoanBalanceOutstanding.GetValueOrDefault());
                    }

                    // Get Investment Auxiliary Actors
                    var loanProductAppraisalProductDTOs = _loanProductAppService.FindAppraisalProducts(loanProductId, serviceHeader);
                    if (loanProductAppraisalProductDTOs != null && loanProductAppraisalProductDTOs.InvestmentProductCollection != null)
                    {
                        // The ids of the product's appraisal investment products decide which of
                        // the customer's accounts count toward TotalShares.
                        var customerAccountTypeTargetProductIds = loanProductAppraisalProductDTOs.InvestmentProductCollection.Select(p => p.Id).ToArray();
                        var customerAccountSummaryDTOs = _customerAccountAppService.FindCustomerAccountSummaryDTOsByCustomerIdAndCustomerAccountTypeTargetProductIds(customerId, customerAccountTypeTargetProductIds, serviceHeader);
                        if (customerAccountSummaryDTOs != null && customerAccountSummaryDTOs.Any())
                        {
                            if (customerAccountSummaryDTOs != null && customerAccountSummaryDTOs.Any())
                            {
                                customerAccountSummaryDTOs.ForEach(customerAccountSummaryDTO =>
                                {
                                    var customerAccountDTO = new CustomerAccountDTO
                                    {
                                        Id = customerAccountSummaryDTO.Id,
                                        CustomerAccountTypeProductCode = (Int32)customerAccountSummaryDTO.CustomerAccountTypeProductCode,
                                        CustomerAccountTypeTargetProductId = customerAccountSummaryDTO.CustomerAccountTypeTargetProductId,
                                        CustomerAccountTypeTargetProductCode = (Int32)customerAccountSummaryDTO.CustomerAccountTypeTargetProductCode,
                                        CustomerAccountTypeSequenceNumber = customerAccountSummaryDTO.CustomerAccountTypeSequenceNumber
                                    };
                                    // Each book balance is computed as at DateTime.Now through the
                                    // SQL command service; the 1 is passed to it unchanged.
                                    customerAccountDTO.BookBalance = this._sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, 1, DateTime.Now, serviceHeader);
                                    // TotalShares is a running sum of book balances over every
                                    // matching account. Example: accounts at 20000 and 3500 give
                                    // 23500.
                                    loaneeEvaluationDTO.TotalShares = loaneeEvaluationDTO.TotalShares + customerAccountDTO.BookBalance;
                                });

                            }
                        }

                        // Evaluate Exemptions For Memberships & Employment Sectors On This Customer
                        var customerDTO = _customerAppService.FindCustomer(customerId, serviceHeader);
                        // Exemptions are considered only when the customer's membership class
                        // enforces them. Because this block sits inside the appraisal-products
                        // check, they are also skipped when the product has no appraisal
                        // investment products.
                        if (customerDTO != null && customerDTO.MembershipClassEnforceInvestmentProductExemptions)
                        {
                            foreach (var investmentProductDTO in loanProductAppraisalProductDTOs.InvestmentProductCollection)
                            {
                                var investmentProductExemptionDTOs = _investmentProductAppService.FindInvestmentProductExemptions(investmentProductDTO.Id, serviceHeader);
                                if (investmentProductExemptionDTOs != null && investmentProductExemptionDTOs.Any())
                                {
                                    // First pass keeps only this investment product's exemptions
                                    // that name the customer's membership class.
                                    var evaluationPass1 = investmentProductExemptionDTOs.Where(x => x.MembershipClassId == customerDTO.MembershipClassId);
                                    if (evaluationPass1 != null && evaluationPass1.Any())
                                    {
                                        InvestmentProductExemptionDTO selectedInvestmentProductExemptionDTO = null;

                                        // A single class match is taken outright. With several
                                        // matches the employment sector decides, and a customer
                                        // with no sector gets none of them.
                                        if (evaluationPass1.Count() == 1)
                                        {
                                            selectedInvestmentProductExemptionDTO = evaluationPass1.FirstOrDefault();
                                        }
                                        else
                                        {
                                            if (customerDTO.EmploymentSectorId.HasValue)
                                            {
                                                // Second pass narrows by employment sector; if
                                                // several still match, the first one is used.
                                                var evaluationPass2 = evaluationPass1.Where(x => x.EmploymentSectorId == customerDTO.EmploymentSectorId);
                                                if (evaluationPass2 != null && evaluationPass2.Any())
                                                {
                                                    selectedInvestmentProductExemptionDTO = evaluationPass2.FirstOrDefault();
                                                }
                                            }
                                        }

                                        if (selectedInvestmentProductExemptionDTO != null)
                                        {
                                            loaneeEvaluationDTO.AppraisalFactor = selectedInvestmentProductExemptionDTO.AppraisalMultiplier;
                                            // The break stops at the first investment product that
                                            // yields an exemption, so the order of
                                            // InvestmentProductCollection decides which multiplier
                                            // wins.
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Check For Loan Product Auxiliary Appraisal Factors (Recalculates Appraisal Factor and Outstanding Balance Divisor)
                    var loanProductAuxiliaryAppraisalFactorDTOs = _loanProductAppService.FindLoanProductAuxiliaryAppraisalFactors(loanProductId, serviceHeader);
                    // Auxiliary factors run after exemptions, so a matching band overrides an
                    // exemption multiplier and also replaces the divisor.
                    if (loanProductAuxiliaryAppraisalFactorDTOs != null && loanProductAuxiliaryAppraisalFactorDTOs.Any())
                    {
                        // Only factors tied to an investment product contribute ids; a factor
                        // without one can never match an account below.
                        var customerAccountTypeTargetProductIds = loanProductAuxiliaryAppraisalFactorDTOs.Where(p => p.InvestmentProductId.HasValue).Select(p => p.InvestmentProductId.Value).ToArray();
                        var customerAccountSummaryDTOs = _customerAccountAppService.FindCustomerAccountSummaryDTOsByCustomerIdAndCustomerAccountTypeTargetProductIds(customerId, customerAccountTypeTargetProductIds, serviceHeader);
                        if (customerAccountSummaryDTOs != null && customerAccountSummaryDTOs.Any())
                        {
                            // Bands are applied only when every returned account has the same
                            // target product. Accounts spread over two or more products skip this
                            // step and leave factor and divisor unchanged. Example: two accounts
                            // of one product pass; one account each of two products does not.
                            if (customerAccountSummaryDTOs.ToLookup(x => x.CustomerAccountTypeTargetProductId).Count() == 1)
                            {
                                foreach (var customerAccountSummaryDTO in customerAccountSummaryDTOs)
                                {
                                    var customerAccountDTO = new CustomerAccountDTO
                                    {
                                        Id = customerAccountSummaryDTO.Id,
                                        CustomerAccountTypeProductCode = (Int32)customerAccountSummaryDTO.CustomerAccountTypeProductCode,
                                        CustomerAccountTypeTargetProductId = customerAccountSummaryDTO.CustomerAccountTypeTargetProductId,
                                        CustomerAccountTypeTargetProductCode = (Int32)customerAccountSummaryDTO.CustomerAccountTypeTargetProductCode,
                                        CustomerAccountTypeSequenceNumber = customerAccountSummaryDTO.CustomerAccountTypeSequenceNumber
                                    };
                                    customerAccountDTO.BookBalance = this._sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, 1, DateTime.Now, serviceHeader);
                                    // A band matches on product and on a book balance inside
                                    // RangeLowerLimit to RangeUpperLimit, both ends inclusive.
                                    // Example: a balance of 50000 matches a band of 20000 to 50000
                                    // but not one of 50001 to 100000.
                                    var loanProductAuxiliaryAppraisalFactorDTO = loanProductAuxiliaryAppraisalFactorDTOs
                                        .Where(x => x.InvestmentProductId == customerAccountSummaryDTO.CustomerAccountTypeTargetProductId && (customerAccountDTO.BookBalance >= x.RangeLowerLimit && customerAccountDTO.BookBalance <= x.RangeUpperLimit))
                                        .FirstOrDefault();
                                    if (loanProductAuxiliaryAppraisalFactorDTO != null)
                                    {
                                        // Every account that matches overwrites factor and
                                        // divisor, so with several accounts the last match in the
                                        // list decides.
                                        loaneeEvaluationDTO.AppraisalFactor = loanProductAuxiliaryAppraisalFactorDTO.LoaneeMultiplier;
                                        loaneeEvaluationDTO.OustandingBalancesDivisor = loanProductAuxiliaryAppraisalFactorDTO.LoaneeDivisor;
                                    }
                                }
                            }
                        }
                    }

                    // Microcredit Overrule For Appraisal Factor Based On Loan Cycle (Microcredit Only)
                    if (loanProductDTO.LoanRegistrationMicrocredit)
                    {
                        // Only a customer found in exactly one microcredit group gets a loan-cycle
                        // factor; the helper returns null for zero or several memberships.
                        var microCreditGroupMemberDTO = FindMicroCreditGroupMemberByCustomerId(customerId, serviceHeader);
                        if (microCreditGroupMemberDTO != null)
                        {
                            var loanCycleDTOs = _loanProductAppService.FindLoanCycles(loanProductDTO.Id, serviceHeader);
                            if (loanCycleDTOs != null && loanCycleDTOs.Any())
                            {
                                // The post-increment yields the cycle value as it was before
                                // incrementing, and that earlier value is the index used below.
                                var loanCycleIndex = microCreditGroupMemberDTO.LoanCycle++;
                                // Within range, that cycle's multiplier applies; past the end, the
                                // last cycle's multiplier applies. Example: with three cycles,
                                // LoanCycle 1 selects the second entry and LoanCycle 5 selects the
                                // third.
                                if (loanCycleDTOs.Count > loanCycleIndex)
                                {
                                    var loanCycleDTO = loanCycleDTOs[loanCycleIndex];
                                    if (loanCycleDTO != null)
                                    {
                                        loaneeEvaluationDTO.AppraisalFactor = loanCycleDTO.MultiplierFactor;
                                    }
                                }
                                else
                                {
                                    var loanCycleDTO = loanCycleDTOs.LastOrDefault();
                                    if (loanCycleDTO != null)
                                    {
                                        loaneeEvaluationDTO.AppraisalFactor = loanCycleDTO.MultiplierFactor;
                                    }
                                }
                            }
                        }
                    }

                    return loaneeEvaluationDTO;
                }
            }

            return null;
        }

        /// <summary>
        /// Decides whether a customer can take on another guarantee for a loan product and reports
        /// the figures behind the decision. These are committed shares, current guarantees against
        /// a maximum, guaranteed outstanding balances, total shares in the guarantor investment
        /// products, and a guarantor appraisal factor. Returns null when the product is not found
        /// or customerId is empty.
        /// </summary>
        public LoanGuarantorEvaluationDTO EvaluateLoanGuarantorCommitments(Guid customerId, Guid loanProductId, Guid loaneeCustomerId, ServiceHeader serviceHeader)
        {
			// Owed loan balances are negative, so multiplying by -1 turns them into positive
			// amounts for the comparisons below.
			const Int32 signReversal = -1;
			var loanProductDTO = this._loanProductAppService.FindLoanProduct(loanProductId, serviceHeader);
            if (loanProductDTO != null)
            {
                // Defaults are the product's maximum guarantees, an appraisal factor of 1, and
                // CanGuarantee true; CanGuarantee stays true when the customer's lookup returns no
                // guarantees.
                if (customerId != Guid.Empty)
                {
                    //Set Default Values
					var loanGuarantorEvaluationDTO = new LoanGuarantorEvaluationDTO
											  {
                                                  MaximumGuarantees = loanProductDTO.LoanRegistrationMaximumGuarantees,
											      AppraisalFactor = 1,
                                                  CanGuarantee = true
											  };

                    //Get Employer Maximum Guarantees
                    if (loaneeCustomerId != Guid.Empty)
                    {
                        var loaneeCustomerDTO = _customerAppService.FindCustomer(loaneeCustomerId, serviceHeader);
                        if (loaneeCustomerDTO != null)
                        {
                            if (loaneeCustomerDTO.EmployerId.HasValue)
                            {
                                if (loaneeCustomerDTO.EmployerId.Value != Guid.Empty)
                                {
                                    // The employer is looked up for the loanee, not for the
                                    // guarantor. Its limit replaces the product's only when
                                    // EnforceMaximumGuarantees is set; the true argument is passed
                                    // through unchanged.
                                    var employerDTO = _employerAppService.FindEmployer(loaneeCustomerDTO.EmployerId.Value, true, serviceHeader);
                                    if ((employerDTO != null) && (employerDTO.EnforceMaximumGuarantees))
                                    {
                                        loanGuarantorEvaluationDTO.MaximumGuarantees = employerDTO.MaximumGuarantees;
                                    }
                                }
                            }
                        }
                    }

                    // Evaluate Other Guarantors For This Customer As Per Similar Loan Product Classification
                    var customerLoanGuarantors = FindLoanGuarantorsByCustomerId(customerId, true, true, serviceHeader);
                    if (customerLoanGuarantors != null && customerLoanGuarantors.Any())
                    {
						// Same sum as in EvaluateLoaneeCommitments: AmountGuaranteed over Approved
						// guarantees only.
						loanGuarantorEvaluationDTO.CommittedShares = customerLoanGuarantors
							.Where(x => x.Status == (byte)LoanGuarantorStatus.Approved)
							.Sum(x => x.AmountGuaranteed);

                        foreach (var loanGuarantor in customerLoanGuarantors)
                        {
                            // Only Approved guarantees in the same product section as this loan
                            // product count toward CurrentGuarantees.
                            if (loanGuarantor.Status == (Byte)LoanGuarantorStatus.Approved && loanGuarantor.LoanProductLoanRegistrationLoanProductSection == loanProductDTO.LoanRegistrationLoanProductSection)
                            {
                                if (loanGuarantor.LoanCaseId.HasValue)
                                {
                                    if (loanGuarantor.LoanCaseStatus == (Int32) LoanCaseStatus.Active)
                                    {
                                        // On an Active case with a recorded last principal payment
                                        // and principal still owed, the guarantee counts only
                                        // while the owed principal exceeds that last payment.
                                        // Example: owed -8000 becomes 8000 against a last payment
                                        // of 2000 and counts 1. Owed -1500 becomes 1500, less than
                                        // one more payment of 2000, and counts 0.
                                        if (loanGuarantor.LoanLastPrincipalPayment.HasValue && (loanGuarantor.LoanPrincipalBalanceOutstanding * signReversal) > 0)
                                        {
                                            loanGuarantorEvaluationDTO.CurrentGuarantees = loanGuarantorEvaluationDTO.CurrentGuarantees + ((loanGuarantor.LoanPrincipalBalanceOutstanding * signReversal) > loanGuarantor.LoanLastPrincipalPayment.Value ? 1 : 0);
                                            // continue skips the increment below, so each
                                            // guarantee is counted at most once.
                                            continue;
                                        }
                                    }
                                }

                                // Every other Approved guarantee in the section counts as one,
                                // including those with no loan case, a case that is not Active, no
                                // principal payment yet, or no principal owed.
                                loanGuarantorEvaluationDTO.CurrentGuarantees = loanGuarantorEvaluationDTO.CurrentGuarantees + 1;
                            }
                        }

                        // Sums LoanBalanceOutstanding over same-section guarantees of either
                        // status the lookup returned; a null balance counts as 0.
                        loanGuarantorEvaluationDTO.GuaranteedOutstandingBalances = customerLoanGuarantors
                            .Where(y => y.LoanProductLoanRegistrationLoanProductSection == loanProductDTO.LoanRegistrationLoanProductSection)
                            .Sum(x => x.LoanBalanceOutstanding.GetValueOrDefault());

                        // Strict less-than: with a maximum of 3, two current guarantees allow
                        // another and three do not.
                        loanGuarantorEvaluationDTO.CanGuarantee = loanGuarantorEvaluationDTO.CurrentGuarantees < loanGuarantorEvaluationDTO.MaximumGuarantees;
                    }

                    if (!loanGuarantorEvaluationDTO.CanGuarantee)
                    {
                        // Filled only when the comparison above made CanGuarantee false, and it
                        // states both numbers, for example 3 and 3.
                        loanGuarantorEvaluationDTO.CanGuaranteeValidationMessage = String.Format("Number of current guarantees is {0} and the number of maximum guarantees is {1}.", loanGuarantorEvaluationDTO.CurrentGuarantees, loanGuarantorEvaluationDTO.MaximumGuarantees);
                    }
                    
                    // Get Investment Auxiliary Actors
                    var loanProductAppraisalProductDTOs = _loanProductAppService.FindAppraisalProducts(loanProductId, serviceHeader);
                    // Unlike the loanee evaluation, shares come from
                    // GuarantorInvestmentProductCollection, the guarantor-side set of investment
                    // products.
                    if (loanProductAppraisalProductDTOs != null && loanProductAppraisalProductDTOs.GuarantorInvestmentProductCollection != null)
                    {
                        var customerAccountTypeTargetProductIds = loanProductAppraisalProductDTOs.GuarantorInvestmentProductCollection.Select(p => p.Id).ToArray();
                        var customerAccountSummaryDTOs = _customerAccountAppService.FindCustomerAccountSummaryDTOsByCustomerIdAndCustomerAccountTypeTargetProductIds(customerId, customerAccountTypeTargetProductIds, serviceHeader);
                        if (customerAccountSummaryDTOs != null && customerAccountSummaryDTOs.Any())
                        {
                            customerAccountSummaryDTOs.ForEach(customerAccountSummaryDTO =>
                                                                    {
                                                                        var customerAccountDTO = new CustomerAccountDTO
                                                                                                    {
                                                                                                        Id = customerAccountSummaryDTO.Id,
                                                                                                        CustomerAccountTypeProductCode = (Int32) customerAccountSummaryDTO.CustomerAccountTypeProductCode,
                                                                                                        CustomerAccountTypeTargetProductId = customerAccountSummaryDTO.CustomerAccountTypeTargetProductId,
                                                                                                        CustomerAccountTypeTargetProductCode = (Int32) customerAccountSummaryDTO.CustomerAccountTypeTargetProductCode,
                                                                                                        CustomerAccountTypeSequenceNumber = customerAccountSummaryDTO.CustomerAccountTypeSequenceNumber
                                                                                                    };
                                                                        customerAccountDTO.BookBalance = this._sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, 1, DateTime.Now, serviceHeader);
                                                                        // TotalShares adds each matching account's book
                                                                        // balance as at now; guarantors have no exemption
                                                                        // step.
                                                                        loanGuarantorEvaluationDTO.TotalShares = loanGuarantorEvaluationDTO.TotalShares + customerAccountDTO.BookBalance;
                                                                    });
                        }
                    }
                    
                    //Check For Loan Product Auxiliary Appraisal Factors
                    var loanProductAuxiliaryAppraisalFactorDTOs = _loanProductAppService.FindLoanProductAuxiliaryAppraisalFactors(loanProductId, serviceHeader);
                    if (loanProductAuxiliaryAppraisalFactorDTOs != null && loanProductAuxiliaryAppraisalFactorDTOs.Any())
                    {
                        var customerAccountTypeTargetProductIds = loanProductAuxiliaryAppraisalFactorDTOs.Where(p => p.InvestmentProductId.HasValue).Select(p => p.InvestmentProductId.Value).ToArray();
                        var customerAccountSummaryDTOs = _customerAccountAppService.FindCustomerAccountSummaryDTOsByCustomerIdAndCustomerAccountTypeTargetProductIds(customerId, customerAccountTypeTargetProductIds, serviceHeader);
                        if (customerAccountSummaryDTOs != null && customerAccountSummaryDTOs.Any())
                        {
                            // Same single-product rule as in the loanee evaluation. Only
                            // GuarantorMultiplier is taken here, and no divisor is set.
                            if (customerAccountSummaryDTOs.ToLookup(x => x.CustomerAccountTypeTargetProductId).Count() == 1)
                            {
                                foreach (var customerAccountSummaryDTO in customerAccountSummaryDTOs)
                                {
                                    var customerAccountDTO = new CustomerAccountDTO
                                    {
                                        Id = customerAccountSummaryDTO.Id,
                                        CustomerAccountTypeProductCode = (Int32)customerAccountSummaryDTO.CustomerAccountTypeProductCode,
                                        CustomerAccountTypeTargetProductId = customerAccountSummaryDTO.CustomerAccountTypeTargetProductId,
                                        CustomerAccountTypeTargetProductCode = (Int32)customerAccountSummaryDTO.CustomerAccountTypeTargetProductCode,
                                        CustomerAccountTypeSequenceNumber = customerAccountSummaryDTO.CustomerAccountTypeSequenceNumber
                                    };
                                    customerAccountDTO.BookBalance = this._sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, 1, DateTime.Now, serviceHeader);
                                    var loanProductAuxiliaryAppraisalFactorDTO = loanProductAuxiliaryAppraisalFactorDTOs
                                        .Where(x => x.InvestmentProductId == customerAccountSummaryDTO.CustomerAccountTypeTargetProductId && (customerAccountDTO.BookBalance >= x.RangeLowerLimit && customerAccountDTO.BookBalance <= x.RangeUpperLimit))
                                        .FirstOrDefault();
                                    if (loanProductAuxiliaryAppraisalFactorDTO != null)
                                    {
                                        // The last matching account wins, replacing the default
                                        // factor of 1.
                                        loanGuarantorEvaluationDTO.AppraisalFactor = loanProductAuxiliaryAppraisalFactorDTO.GuarantorMultiplier;
                                    }
                                }
                            }
                        }
                    }

                    return loanGuarantorEvaluationDTO;
                }
            }

            return null;
        }

        /// <summary>
        /// Works out the minimum guarantors, grace period, maximum guarantees and prorated-interest
        /// flags for a loan application. Product values are the defaults. An amount band can change
        /// the minimum guarantors, and a day-of-month band can change the grace period and interest
        /// flags. An employer can override maximum guarantees and, running after the product band,
        /// the grace period and flags again. Returns null when the product is not found.
        /// </summary>
        public LoanCaseMinimumsDTO EvaluateLoanApplicationMinimums(Guid loanProductId, decimal amountApplied, Guid? employerId, ServiceHeader serviceHeader)
        {
			var loanProductDTO = this._loanProductAppService.FindLoanProduct(loanProductId, serviceHeader);
            if (loanProductDTO != null)
            {
                // CapitalizeProratedInterest and RecoverProratedInterestUpfront are not set here
                // and keep the DTO's defaults unless a band below supplies them.
                var loanCaseMinimumsDTO = new LoanCaseMinimumsDTO
                {
                    MinimumGuarantors = loanProductDTO.LoanRegistrationMinimumGuarantors,
                    GracePeriod = loanProductDTO.LoanRegistrationGracePeriod,
                    MaximumGuarantees = loanProductDTO.LoanRegistrationMaximumGuarantees
                };

                var loanProductAuxiliaryGuarantorFactorDTOs = this._loanProductAppService.FindLoanProductAuxiliaryGuarantorFactors(loanProductId, serviceHeader);
                if (loanProductAuxiliaryGuarantorFactorDTOs != null && loanProductAuxiliaryGuarantorFactorDTOs.Any())
                {
                    // The band covers AmountAppliedLowerLimit to AmountAppliedUpperLimit
                    // inclusive. SingleOrDefault throws InvalidOperationException if two bands
                    // both contain the amount, so bands must not overlap; no match leaves the
                    // product's minimum. Example: bands 0 to 50000 and 50001 to 200000 with 75000
                    // applied select the second.
                    var auxiliaryGuarantorFactor = loanProductAuxiliaryGuarantorFactorDTOs
                        .Where(x => amountApplied >= x.AmountAppliedLowerLimit && amountApplied <= x.AmountAppliedUpperLimit)
                        .SingleOrDefault();

                    if (auxiliaryGuarantorFactor != null)
                    {
                        loanCaseMinimumsDTO.MinimumGuarantors = auxiliaryGuarantorFactor.MinimumGuarantors;
                    }
                }

                var loanProductAuxiliaryDisbursementFactorDTOs = this._loanProductAppService.FindLoanProductAuxiliaryDisbursementFactors(loanProductId, serviceHeader);
                if (loanProductAuxiliaryDisbursementFactorDTOs != null && loanProductAuxiliaryDisbursementFactorDTOs.Any())
                {
                    // The day of month comes from DateTime.Today, so the same application can get
                    // different values on different days. Overlapping bands throw for the same
                    // reason as above. Example: on the 20th, a band of 15 to 31 applies.
                    var auxiliaryDisbursementFactor = loanProductAuxiliaryDisbursementFactorDTOs
                        .Where(x => DateTime.Today.Day >= x.DisbursementDayLowerLimit && DateTime.Today.Day <= x.DisbursementDayUpperLimit)
                        .SingleOrDefault();

                    if (auxiliaryDisbursementFactor != null)
                    {
                        loanCaseMinimumsDTO.GracePeriod = auxiliaryDisbursementFactor.GracePeriod;
                        loanCaseMinimumsDTO.CapitalizeProratedInterest = auxiliaryDisbursementFactor.CapitalizeProratedInterest;
                        loanCaseMinimumsDTO.RecoverProratedInterestUpfront = auxiliaryDisbursementFactor.RecoverProratedInterestUpfront;
                    }
                }

                if (employerId.HasValue)
                {
                    // The employer is read only when an id is supplied; an id that is not found
                    // leaves every product value in place.
                    var employerDTO = this._employerAppService.FindEmployer(employerId.Value, true, serviceHeader);
                    if (employerDTO != null)
                    {
                        if (employerDTO.EnforceMaximumGuarantees)
                        {
                            // MaximumGuarantees is replaced only when the employer has
                            // EnforceMaximumGuarantees set.
                            loanCaseMinimumsDTO.MaximumGuarantees = employerDTO.MaximumGuarantees;
                        }
                        
                        var employerDisbursementFactorDTOs = this._employerAppService.FindEmployerDisbursementFactors(employerDTO.Id, serviceHeader);
                        if (employerDisbursementFactorDTOs != null && employerDisbursementFactorDTOs.Any())
                        {
                            // An employer band must match both the product's standing order
                            // trigger and today's day. When one does, it replaces whatever the
                            // product band set, since it runs later; two matching employer bands
                            // make SingleOrDefault throw.
                            var disbursementFactor = employerDisbursementFactorDTOs
                                .Where(x => x.StandingOrderTrigger == loanProductDTO.LoanRegistrationStandingOrderTrigger && (DateTime.Today.Day >= x.DisbursementDayLowerLimit && DateTime.Today.Day <= x.DisbursementDayUpperLimit))
                                .SingleOrDefault();
                            
                            if (disbursementFactor != null)
                            {
                                loanCaseMinimumsDTO.GracePeriod = disbursementFactor.GracePeriod;
                                loanCaseMinimumsDTO.CapitalizeProratedInterest = disbursementFactor.CapitalizeProratedInterest;
                                loanCaseMinimumsDTO.RecoverProratedInterestUpfront = disbursementFactor.RecoverProratedInterestUpfront;
                            }
                        }
                    }
                }

                return loanCaseMinimumsDTO;
            }

            return null;
        }

        /// <summary>
        /// Moves a customer's spendable savings and refundable investment balances into one
        /// beneficiary investment account, creating that account if needed. It then uses the
        /// account's balance to pay the customer's loans: penalties, then interest, then principal
        /// of individually guaranteed loans, then principal of corporately guaranteed loans shared
        /// in proportion. Consolidation journals are saved before the target balance is read again,
        /// and the return value comes only from the second BulkSave.
        /// </summary>
        public bool ConsolidateCustomerFundsThenNetOffLoans(CustomerDTO customerDTO, List<CustomerAccountDTO> customerLoanAccountDTOs, Guid beneficiaryInvestmentProductId, Int32 moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            if (customerDTO != null)
            {
                // Without a BranchId nothing is posted, because every journal and any new account
                // is booked to that branch, and false is returned.
                if (customerDTO.BranchId.HasValue)
                {
                    // Only Savings and Investment accounts take part in consolidation; the loans
                    // arrive separately in customerLoanAccountDTOs.
                    var customerAccountDTOs = this._customerAccountAppService.FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(customerDTO.Id, new[] {(Int32) ProductCode.Savings, (Int32) ProductCode.Investment}, serviceHeader);
                    if (customerAccountDTOs != null && customerAccountDTOs.Any())
                    {
                        // Get Product Descriptions
                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(customerAccountDTOs, serviceHeader);
                        // Descriptions and balances are fetched for all source accounts before any
                        // journal is built, because the narrations and amounts below read them.
                        this._customerAccountAppService.FetchCustomerAccountBalances(customerAccountDTOs, serviceHeader);
                        // Get Target Customer Account
                        CustomerAccountDTO targetCustomerAccountDTO = null;
                        // An existing account for the beneficiary product is used if the customer
                        // has one; with several, only the first is taken.
                        if (customerAccountDTOs.Any(x => x.CustomerAccountTypeTargetProductId == beneficiaryInvestmentProductId))
                        {
                            targetCustomerAccountDTO = customerAccountDTOs.Where(x => x.CustomerAccountTypeTargetProductId == beneficiaryInvestmentProductId).FirstOrDefault();
                        }
                        else
                        {
                            var beneficiaryInvestmentProductDTO = this._investmentProductAppService.FindInvestmentProduct(beneficiaryInvestmentProductId, serviceHeader);
                            if (beneficiaryInvestmentProductDTO != null)
                            {
                                // Otherwise a new Investment account for the product is opened at
                                // the customer's branch with Status 0 and the default record
                                // status. If the product is not found or creation returns null,
                                // the method ends with false.
                                var addNewCustomerAccountDTO = this._customerAccountAppService.AddNewCustomerAccount(new CustomerAccountDTO
                                                                                                                     {
                                                                                                                         BranchId = customerDTO.BranchId.Value,
                                                                                                                         CustomerId = customerDTO.Id,
                                                                                                                         CustomerAccountTypeProductCode = (Int32)ProductCode.Investment,
                                                                                                                         CustomerAccountTypeTargetProductId = beneficiaryInvestmentProductDTO.Id,
                                                                                                                         CustomerAccountTypeTargetProductCode = beneficiaryInvestmentProductDTO.Code,
                                                                                                                         Status = 0,
                                                                                                                         RecordStatus = (Int32)RecordStatus.Default
                                                                                                                     }, serviceHeader);
                                if (addNewCustomerAccountDTO != null)
                                {
                                    targetCustomerAccountDTO = addNewCustomerAccountDTO;
                                }
                            }
                        }

                        if (targetCustomerAccountDTO != null)
                        {
                            this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { targetCustomerAccountDTO }, serviceHeader);

                            // Every journal needs the current posting period; without one nothing
                            // is posted and false is returned.
                            var postingPeriodDTO = this._postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                            if (postingPeriodDTO != null)
                            {
                                // Setup Journals
                                var allJournals = new List<Journal>();

                                // Consolidate Available Applicable Customer Account Balances
                                foreach (var customerAccountDTO in customerAccountDTOs)
                                {
                                    // The target is excluded from its own consolidation by
                                    // comparing Ids.
                                    if (customerAccountDTO.Id != targetCustomerAccountDTO.Id)
                                    {
                                        var applicableAmount = (decimal) 0.00;

                                        // Savings contribute their AvailableBalance. Investment
                                        // contributes its BookBalance only when its product is
                                        // refundable, otherwise 0, so non-refundable shares stay
                                        // where they are.
                                        switch ((ProductCode) customerAccountDTO.CustomerAccountTypeProductCode)
                                        {
                                            case ProductCode.Savings:
                                                applicableAmount = customerAccountDTO.AvailableBalance;
                                                break;
                                            case ProductCode.Investment:
                                                if (customerAccountDTO.CustomerAccountTypeTargetProductIsRefundable)
                                                {
                                                    applicableAmount =  customerAccountDTO.BookBalance;
                                                }
                                                break;
                                        }

                                        // applicableAmount * -1 < 0 holds only for a positive
                                        // amount, so zero and negative balances produce no
                                        // journal. Example: savings with 1200 available post 1200;
                                        // a refundable investment at -50 posts nothing.
                                        if (applicableAmount * -1 < 0)
                                        {
                                            // Create Journal Instance
                                            var narration = "Consolidation From " + customerAccountDTO.CustomerAccountTypeTargetProductDescription + " To " + targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription;
                                            
                                            // These consolidation journals use the longer
                                            // CreateJournal call that passes 0, false, false and
                                            // LoanApplication as the financial activity account;
                                            // the netting journals below use the shorter call.
                                            var newJournal = JournalFactory.CreateJournal(null,
                                                                                          postingPeriodDTO.Id,
                                                                                          customerDTO.BranchId.Value,
                                                                                          null,
                                                                                          applicableAmount,
                                                                                          narration,
                                                                                          "Funds Consolidation",
                                                                                          customerAccountDTO.AccountName,
                                                                                          moduleNavigationItemCode,
                                                                                          (Int32) FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                          null,
                                                                                          serviceHeader, 0, false, false, (Int32) FinancialActivityAccount.LoanApplication);

                                            // PerformDoubleEntry receives the target's chart of
                                            // account and account first, then the source's, for
                                            // each consolidated amount.
                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal, targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, targetCustomerAccountDTO, customerAccountDTO);

                                            allJournals.Add(newJournal);
                                        }
                                    }
                                }

                                // Saved in bulk with an empty callback, so this save never changes
                                // result. It runs before the target's balance is fetched again, so
                                // that fetch reflects the consolidated funds.
                                this._journalEntryPostingService.BulkSave(serviceHeader, cb => { }, allJournals);

                                // Net Off Customer Account Loan Balances Using Customer Share Balances
                                this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { targetCustomerAccountDTO }, serviceHeader);
                                // Netting runs only when the target's book balance is positive; a
                                // zero or negative balance returns false.
                                if (targetCustomerAccountDTO.BookBalance*-1 < 0)
                                {
                                    if (customerLoanAccountDTOs != null && customerLoanAccountDTOs.Any())
                                    {
                                        // Setup Journals
                                        allJournals = new List<Journal>();
                                        
                                        // Initialize Customer Account Investment Balance As Beginning Balance
                                        decimal pendingBalance = targetCustomerAccountDTO.BookBalance;

                                        // Declare Variables
                                        decimal currentAppliedAmount = 0;
                                        // pendingBalance is the money still available in the
                                        // target and falls after each allocation;
                                        // sumOfAppliedAmounts is a running total across all four
                                        // stages, used only in the cap checks.
                                        decimal sumOfAppliedAmounts = 0;

                                        // Sort According To Section
                                        customerLoanAccountDTOs = customerLoanAccountDTOs.OrderByDescending(x => x.CustomerAccountTypeTargetProductSection).ToList();
                                        // Loans are sorted by product section in descending order
                                        // before any stage, so higher sections are served first in
                                        // every stage. Descriptions and balances are fetched, then
                                        // each loan is marked Individual or Corporate for the two
                                        // principal stages.
                                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(customerLoanAccountDTOs, serviceHeader);
                                        this._customerAccountAppService.FetchCustomerAccountBalances(customerLoanAccountDTOs, serviceHeader);

                                        // Evaluate Loan Guarantor Types
                                        EvaluateLoanGuaranteeTypes(customerLoanAccountDTOs, serviceHeader);

                                        // Deal With Loan Penalties First
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                                        {
                                            // An owed penalty is negative, so the amount to pay is
                                            // its sign-flipped value, or 0 when nothing is owed.
                                            currentAppliedAmount = customerLoanAccountDTO.PenaltyBalance * -1 > 0 ? customerLoanAccountDTO.PenaltyBalance*-1 : 0;
                                            sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;

                                            // Cap check: once the running total passes
                                            // pendingBalance, this loan gets at most what remains,
                                            // or 0 if pendingBalance is negative. Example:
                                            // pendingBalance 1000 and a first penalty of 1200 give
                                            // a sum of 1200, and 1000 - 1200 < 0. The applied
                                            // amount becomes min(1200, 1000) = 1000,
                                            // pendingBalance drops to 0, and every later
                                            // allocation becomes 0.
                                            if ((pendingBalance - sumOfAppliedAmounts) < 0)
                                            {
                                                sumOfAppliedAmounts = sumOfAppliedAmounts - currentAppliedAmount;
                                                var appliedAmount = pendingBalance * -1 > 0 ? 0 : pendingBalance;
                                                currentAppliedAmount = Math.Min(currentAppliedAmount, appliedAmount);
                                                sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;
                                            }

                                            // Check Penalty Payment Status
                                            if (customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.HasValue)
                                            {
                                                if (customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value != Guid.Empty)
                                                {
                                                    // Create Journal Instance
                                                    var newJournal = JournalFactory.CreateJournal(null,
                                                                                                  postingPeriodDTO.Id,
                                                                                                  customerDTO.BranchId.Value,
                                                                                                  null,
                                                                                                  currentAppliedAmount,
                                                                                                  targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                                  "Penalty Netting Off",
                                                                                                  customerLoanAccountDTO.AccountName,
                                                                                                  moduleNavigationItemCode,
                                                                                                  (Int32) FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                                  null,
                                                                                                  serviceHeader);

                                                    // Penalty journals are built only for loans whose
                                                    // product has a non-empty penalty receivable chart
                                                    // of account.
                                                    this._journalEntryPostingService.PerformDoubleEntry(newJournal, customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value, targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerLoanAccountDTO, targetCustomerAccountDTO);

                                                    allJournals.Add(newJournal);
                                                }
                                            }

                                            // Set New Pending Balance
                                            pendingBalance = pendingBalance - currentAppliedAmount;
                                        }

                                        // Deal With Loan Interests Second
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                                        {
                                            // Interest uses the same capped arithmetic as
                                            // penalties, but every loan gets journals, with no
                                            // chart-of-account check.
                                            currentAppliedAmount = customerLoanAccountDTO.InterestBalance*-1 > 0 ? customerLoanAccountDTO.InterestBalance*-1 : 0;
                                            sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;

                                            if ((pendingBalance - sumOfAppliedAmounts) < 0)
                                            {
                                                sumOfAppliedAmounts = sumOfAppliedAmounts - currentAppliedAmount;
                                                var appliedAmount = pendingBalance*-1 > 0 ? 0 : pendingBalance;
                                                currentAppliedAmount = Math.Min(currentAppliedAmount, appliedAmount);
                                                sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;
                                            }

                                            // Create Journal Instance
                                            var newJournal1 = JournalFactory.CreateJournal(null, 
                                                                                           postingPeriodDTO.Id, 
                                                                                           customerDTO.BranchId.Value, 
                                                                                           null, 
                                                                                           currentAppliedAmount, 
                                                                                           targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                           "Interest Netting Off",  
                                                                                           customerLoanAccountDTO.AccountName, 
                                                                                           moduleNavigationItemCode, 
                                                                                           (Int32) FinancialActivityCode.OperationDoubleEntryJournal, 
                                                                                           null, 
                                                                                           serviceHeader); 

                                            // The first interest journal moves the applied amount
                                            // between the loan's interest receivable chart and the
                                            // target account.
                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal1, customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerLoanAccountDTO, targetCustomerAccountDTO); 

                                            allJournals.Add(newJournal1);

                                            // Create Journal Instance
                                            var newJournal2 = JournalFactory.CreateJournal(null, 
                                                                                           postingPeriodDTO.Id, 
                                                                                           customerDTO.BranchId.Value, 
                                                                                           null, 
                                                                                           currentAppliedAmount, 
                                                                                           targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                           "Interest Netting Off",  
                                                                                           customerLoanAccountDTO.AccountName, 
                                                                                           moduleNavigationItemCode, 
                                                                                           (Int32) FinancialActivityCode.OperationDoubleEntryJournal, 
                                                                                           null, 
                                                                                           serviceHeader); 

                                            // The second interest journal, for the same amount,
                                            // goes between the loan's own interest received and
                                            // interest charged charts with
                                            // CreditLoanGeneratesRevenue as its impact; no second
                                            // customer account is involved.
                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal2, customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId, customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId, customerLoanAccountDTO, (Int32) ImpactBehaviour.CreditLoanGeneratesRevenue); 

                                            allJournals.Add(newJournal2);

                                            // Set New Pending Balance
                                            pendingBalance = pendingBalance - currentAppliedAmount;
                                        }

                                        // Deal Individual Loans Principals Third
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs.Where(x=> x.LoanGuaranteeType == (Byte) LoanGuaranteeType.Individual))
                                        {
                                            // Principal is paid here, up to what remains, only for
                                            // loans marked Individual. Loans marked Corporate wait
                                            // for the prorated stage, and loans with neither mark
                                            // get no principal journal at all.
                                            currentAppliedAmount = customerLoanAccountDTO.PrincipalBalance * -1 > 0 ? customerLoanAccountDTO.PrincipalBalance * -1 : 0;
                                            sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;

                                            if ((pendingBalance - sumOfAppliedAmounts) < 0)
                                            {
                                                sumOfAppliedAmounts = sumOfAppliedAmounts - currentAppliedAmount;
                                                var appliedAmount = pendingBalance * -1 > 0 ? 0 : pendingBalance;
                                                currentAppliedAmount = Math.Min(currentAppliedAmount, appliedAmount);
                                                sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;
                                            }

                                            // Create Journal Instance
                                            var newJournal = JournalFactory.CreateJournal(null,
                                                                                          postingPeriodDTO.Id,
                                                                                          customerDTO.BranchId.Value,
                                                                                          null,
                                                                                          currentAppliedAmount,
                                                                                          targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                          "Principal Netting Off",
                                                                                          customerLoanAccountDTO.AccountName,
                                                                                          moduleNavigationItemCode,
                                                                                          (Int32) FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                          null,
                                                                                          serviceHeader);

                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal, customerLoanAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerLoanAccountDTO, targetCustomerAccountDTO);

                                            allJournals.Add(newJournal);

                                            // Set New Pending Balance
                                            pendingBalance = pendingBalance - currentAppliedAmount;
                                        }

                                        // Deal Corporate Loans Principals Fourth
                                        var sumOfCustomerAccountDTOPrincipalBalances = customerLoanAccountDTOs.Where(x => x.LoanGuaranteeType == (Byte)LoanGuaranteeType.Corporate).Sum(x => x.PrincipalBalance);
                                        // Total owed principal of the Corporate loans as a
                                        // positive number; when nothing is owed, the prorating
                                        // step is skipped.
                                        sumOfCustomerAccountDTOPrincipalBalances = sumOfCustomerAccountDTOPrincipalBalances * -1 > 0 ? sumOfCustomerAccountDTOPrincipalBalances * -1 : 0;

                                        if (sumOfCustomerAccountDTOPrincipalBalances > 0)
                                        {
                                            foreach (var customerLoanAccountDTO in customerLoanAccountDTOs.Where(x => x.LoanGuaranteeType == (Byte)LoanGuaranteeType.Corporate))
                                            {
                                                if (customerLoanAccountDTO.PrincipalBalance * -1 > 0)
                                                {
                                                    // Each Corporate loan gets a share of what remains
                                                    // in proportion to its owed principal, capped at
                                                    // that principal. Example: owed 600 and 400 (total
                                                    // 1000) with pendingBalance 500 give 300 and 200.
                                                    var principalPayment = (customerLoanAccountDTO.PrincipalBalance * -1 / sumOfCustomerAccountDTOPrincipalBalances) * pendingBalance;
                                                    customerLoanAccountDTO.ProratedPrincipalRecoveryBalance = Math.Min(customerLoanAccountDTO.PrincipalBalance * -1, principalPayment);
                                                }
                                            }

                                            foreach (var customerLoanAccountDTO in customerLoanAccountDTOs.Where(x => x.LoanGuaranteeType == (Byte)LoanGuaranteeType.Corporate))
                                            {
                                                // The prorated amount still passes the same cap
                                                // check. pendingBalance is not reduced inside this
                                                // loop, so every loan's share comes from the same
                                                // remainder.
                                                currentAppliedAmount = customerLoanAccountDTO.ProratedPrincipalRecoveryBalance;
                                                sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;

                                                if ((pendingBalance - sumOfAppliedAmounts) < 0)
                                                {
                                                    sumOfAppliedAmounts = sumOfAppliedAmounts - currentAppliedAmount;
                                                    var appliedAmount = pendingBalance * -1 > 0 ? 0 : pendingBalance;
                                                    currentAppliedAmount = Math.Min(currentAppliedAmount, appliedAmount);
                                                    sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;
                                                }

                                                // Create Journal Instance
                                                var newJournal = JournalFactory.CreateJournal(null,
                                                                                              postingPeriodDTO.Id,
                                                                                              customerDTO.BranchId.Value,
                                                                                              null,
                                                                                              currentAppliedAmount,
                                                                                              targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                              "Principal Netting Off",
                                                                                              customerLoanAccountDTO.AccountName,
                                                                                              moduleNavigationItemCode,
                                                                                              (Int32) FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                              null,
                                                                                              serviceHeader);

                                                this._journalEntryPostingService.PerformDoubleEntry(newJournal, customerLoanAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerLoanAccountDTO, targetCustomerAccountDTO);

                                                allJournals.Add(newJournal);
                                            }
                                        }

                                        // result becomes true only when the bulk save reports at
                                        // least one row.
                                        this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                                        {
                                            result = cb.RowCount > 0;
                                        }, allJournals);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Pays a customer's loans from the balance of one benefactor investment account, creating
        /// that account if it is missing. The order is penalties, interest, principal, with no
        /// split by guarantee type. When the netting journals save, the customer's membership
        /// becomes Alumni. A Deceased customer with TransferDeceasedBalances set then has savings
        /// and investment balances consolidated into the target, and all loan balances transferred
        /// in full without capping.
        /// </summary>
        public bool NetOffCustomerLoansFromInvestmentProduct(CustomerDTO customerDTO, List<CustomerAccountDTO> customerLoanAccountDTOs, Guid benefactorInvestmentProductId, Int32 moduleNavigationItemCode, ServiceHeader serviceHeader)
        {
            var result = false;

            if (customerDTO != null)
            {
                if (customerDTO.BranchId.HasValue)
                {
                    // Only Investment accounts are listed here, so a customer with none returns
                    // false at once, even though a target could have been created.
                    var customerAccountDTOs = this._customerAccountAppService.FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(customerDTO.Id, new[] { (Int32)ProductCode.Investment }, serviceHeader);
                    if (customerAccountDTOs != null && customerAccountDTOs.Any())
                    {
                        // Get Product Descriptions
                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(customerAccountDTOs, serviceHeader);
                        this._customerAccountAppService.FetchCustomerAccountBalances(customerAccountDTOs, serviceHeader);

                        // Get Target Customer Account
                        CustomerAccountDTO targetCustomerAccountDTO = null;
                        // Target selection and creation follow
                        // ConsolidateCustomerFundsThenNetOffLoans, but no consolidation step comes
                        // before the netting.
                        if (customerAccountDTOs.Any(x => x.CustomerAccountTypeTargetProductId == benefactorInvestmentProductId))
                        {
                            targetCustomerAccountDTO = customerAccountDTOs.Where(x => x.CustomerAccountTypeTargetProductId == benefactorInvestmentProductId).FirstOrDefault();
                        }
                        else
                        {
                            var beneficiaryInvestmentProductDTO = this._investmentProductAppService.FindInvestmentProduct(benefactorInvestmentProductId, serviceHeader);
                            if (beneficiaryInvestmentProductDTO != null)
                            {
                                var addNewCustomerAccountDTO = this._customerAccountAppService.AddNewCustomerAccount(new CustomerAccountDTO
                                                                                                                     {
                                                                                                                         BranchId = customerDTO.BranchId.Value,
                                                                                                                         CustomerId = customerDTO.Id,
                                                                                                                         CustomerAccountTypeProductCode = (Int32)ProductCode.Investment,
                                                                                                                         CustomerAccountTypeTargetProductId = beneficiaryInvestmentProductDTO.Id,
                                                                                                                         CustomerAccountTypeTargetProductCode = beneficiaryInvestmentProductDTO.Code,
                                                                                                                         Status = 0,
                                                                                                                         RecordStatus = (Int32)RecordStatus.Default
                                                                                                                     }, serviceHeader);
                                if (addNewCustomerAccountDTO != null)
                                {
                                    targetCustomerAccountDTO = addNewCustomerAccountDTO;
                                }
                            }
                        }

                        if (targetCustomerAccountDTO != null)
                        {
                            this._customerAccountAppService.FetchCustomerAccountsProductDescription(new List<CustomerAccountDTO> { targetCustomerAccountDTO }, serviceHeader);
                            
                            var postingPeriodDTO = this._postingPeriodAppService.FindCachedCurrentPostingPeriod(serviceHeader);
                            if (postingPeriodDTO != null)
                            {
                                // Net Off Loan Balances Only
                                this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { targetCustomerAccountDTO }, serviceHeader);
                                // Netting needs a positive target balance. The deceased transfer
                                // further down runs whatever this check decides, as long as the
                                // posting period was found.
                                if (targetCustomerAccountDTO.BookBalance*-1 < 0)
                                {
                                    if (customerLoanAccountDTOs != null && customerLoanAccountDTOs.Any())
                                    {
                                        // Setup Journals
                                        var allJournals = new List<Journal>();
                                        
                                        // Initialize Customer Account Investment Balance As Beginning Balance
                                        decimal pendingBalance = targetCustomerAccountDTO.BookBalance;

                                        // Declare Variables
                                        decimal currentAppliedAmount = 0;
                                        decimal sumOfAppliedAmounts = 0;

                                        // Sort According To Section
                                        customerLoanAccountDTOs = customerLoanAccountDTOs.OrderByDescending(x => x.CustomerAccountTypeTargetProductSection).ToList();
                                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(customerLoanAccountDTOs, serviceHeader);
                                        this._customerAccountAppService.FetchCustomerAccountBalances(customerLoanAccountDTOs, serviceHeader);

                                        // Deal With Loan Penalties First
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                                        {
                                            // Penalty, interest and principal stages use the same
                                            // cap arithmetic as
                                            // ConsolidateCustomerFundsThenNetOffLoans; see the
                                            // worked example there.
                                            currentAppliedAmount = customerLoanAccountDTO.PenaltyBalance * -1 > 0 ? customerLoanAccountDTO.PenaltyBalance*-1 : 0;
                                            sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;

                                            if ((pendingBalance - sumOfAppliedAmounts) < 0)
                                            {
                                                sumOfAppliedAmounts = sumOfAppliedAmounts - currentAppliedAmount;
                                                var appliedAmount = pendingBalance * -1 > 0 ? 0 : pendingBalance;
                                                currentAppliedAmount = Math.Min(currentAppliedAmount, appliedAmount);
                                                sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;
                                            }

                                            // Check Penalty Payment Status
                                            if (customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.HasValue)
                                            {
                                                if (customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value != Guid.Empty)
                                                {
                                                    // Create Journal Instance
                                                    var newJournal = JournalFactory.CreateJournal(null,
                                                                                                  postingPeriodDTO.Id,
                                                                                                  customerDTO.BranchId.Value,
                                                                                                  null,
                                                                                                  currentAppliedAmount,
                                                                                                  targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                                  "Penalty Netting Off",
                                                                                                  customerLoanAccountDTO.AccountName,
                                                                                                  moduleNavigationItemCode,
                                                                                                  (Int32) FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                                  null,
                                                                                                  serviceHeader);

                                                    this._journalEntryPostingService.PerformDoubleEntry(newJournal, customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value, targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerLoanAccountDTO, targetCustomerAccountDTO);

                                                    allJournals.Add(newJournal);
                                                }
                                            }

                                            // Set New Pending Balance
                                            pendingBalance = pendingBalance - currentAppliedAmount;
                                        }

                                        // Deal With Loan Interests Second
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                                        {
                                            currentAppliedAmount = customerLoanAccountDTO.InterestBalance*-1 > 0 ? customerLoanAccountDTO.InterestBalance*-1 : 0;
                                            sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;

                                            if ((pendingBalance - sumOfAppliedAmounts) < 0)
                                            {
                                                sumOfAppliedAmounts = sumOfAppliedAmounts - currentAppliedAmount;
                                                var appliedAmount = pendingBalance*-1 > 0 ? 0 : pendingBalance;
                                                currentAppliedAmount = Math.Min(currentAppliedAmount, appliedAmount);
                                                sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;
                                            }

                                            // Create Journal Instance
                                            var newJournal1 = JournalFactory.CreateJournal(null, 
                                                                                           postingPeriodDTO.Id, 
                                                                                           customerDTO.BranchId.Value, 
                                                                                           null, 
                                                                                           currentAppliedAmount, 
                                                                                           targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                           "Interest Netting Off",  
                                                                                           customerLoanAccountDTO.AccountName, 
                                                                                           moduleNavigationItemCode, 
                                                                                           (Int32) FinancialActivityCode.OperationDoubleEntryJournal, 
                                                                                           null, 
                                                                                           serviceHeader); 

                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal1, customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId, targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerLoanAccountDTO, targetCustomerAccountDTO); 

                                            allJournals.Add(newJournal1);

                                            // Create Journal Instance
                                            var newJournal2 = JournalFactory.CreateJournal(null, 
                                                                                           postingPeriodDTO.Id, 
                                                                                           customerDTO.BranchId.Value, 
                                                                                           null, 
                                                                                           currentAppliedAmount, 
                                                                                           targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                           "Interest Netting Off",  
                                                                                           customerLoanAccountDTO.AccountName, 
                                                                                           moduleNavigationItemCode, 
                                                                                           (Int32) FinancialActivityCode.OperationDoubleEntryJournal, 
                                                                                           null, 
                                                                                           serviceHeader); 

                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal2, customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId, customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId, customerLoanAccountDTO, (Int32) ImpactBehaviour.CreditLoanGeneratesRevenue); 

                                            allJournals.Add(newJournal2);

                                            // Set New Pending Balance
                                            pendingBalance = pendingBalance - currentAppliedAmount;
                                        }

                                        // Deal With Loan Principals Third
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                                        {
                                            // Principal is paid for every loan in section order,
                                            // without proration or guarantee types, until
                                            // pendingBalance runs out.
                                            currentAppliedAmount = customerLoanAccountDTO.PrincipalBalance*-1 > 0 ? customerLoanAccountDTO.PrincipalBalance*-1 : 0;
                                            sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;

                                            if ((pendingBalance - sumOfAppliedAmounts) < 0)
                                            {
                                                sumOfAppliedAmounts = sumOfAppliedAmounts - currentAppliedAmount;
                                                var appliedAmount = pendingBalance*-1 > 0 ? 0 : pendingBalance;
                                                currentAppliedAmount = Math.Min(currentAppliedAmount, appliedAmount);
                                                sumOfAppliedAmounts = sumOfAppliedAmounts + currentAppliedAmount;
                                            }

                                            // Create Journal Instance
                                            var newJournal = JournalFactory.CreateJournal(null,
                                                                                          postingPeriodDTO.Id,
                                                                                          customerDTO.BranchId.Value,
                                                                                          null,
                                                                                          currentAppliedAmount,
                                                                                          targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " Utilised On <" + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + ">",
                                                                                          "Principal Netting Off",
                                                                                          customerLoanAccountDTO.AccountName,
                                                                                          moduleNavigationItemCode,
                                                                                          (Int32) FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                          null,
                                                                                          serviceHeader);

                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal, customerLoanAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId, customerLoanAccountDTO, targetCustomerAccountDTO);

                                            allJournals.Add(newJournal);

                                            // Set New Pending Balance
                                            pendingBalance = pendingBalance - currentAppliedAmount;
                                        }

                                        // BulkSave is called only if at least one journal was
                                        // built; otherwise result stays false and membership is
                                        // not touched.
                                        if (allJournals.Any())
                                        {
                                            this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                                                                                                        {
                                                                                                            if (cb.RowCount > 0)
                                                                                                            {
                                                                                                                // Membership changes to Alumni only when the save
                                                                                                                // reported rows, and the same customerDTO is then
                                                                                                                // passed to the customer service.
                                                                                                                customerDTO.MembershipStatus = (Byte) MembershipStatus.Alumni;
                                                                                                                this._customerAppService.UpdateMembeshipStatus(customerDTO, serviceHeader);
                                                                                                            }
                                                                                                            result = cb.RowCount > 0;
                                                                                                        }, allJournals);
                                        }
                                    }
                                }
                                
                                // This reads customerDTO.MembershipStatus after the callback above
                                // may have set it to Alumni, so the order of these two blocks
                                // decides whether the deceased transfer runs.
                                if (((MembershipStatus)customerDTO.MembershipStatus).In(MembershipStatus.Deceased) && customerDTO.TransferDeceasedBalances)
                                {
                                    // Savings and Investment accounts are read again here,
                                    // separately from the Investment-only list used above.
                                    var deceasedCustomerAccountDTOs = this._customerAccountAppService.FindCustomerAccountsByCustomerIdAndCustomerAccountTypeProductCodes(customerDTO.Id, new[] { (Int32)ProductCode.Savings, (Int32)ProductCode.Investment }, serviceHeader);
                                    if (deceasedCustomerAccountDTOs != null && deceasedCustomerAccountDTOs.Any())
                                    {
                                        var allJournals = new List<Journal>();

                                        // Get Product Descriptions
                                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(deceasedCustomerAccountDTOs, serviceHeader);
                                        this._customerAccountAppService.FetchCustomerAccountBalances(deceasedCustomerAccountDTOs, serviceHeader);
                                        
                                        // Consolidate Available Applicable Customer Account Balances
                                        foreach (var deceasedCustomerAccountDTO in deceasedCustomerAccountDTOs)
                                        {
                                            // Mirrors the first stage of
                                            // ConsolidateCustomerFundsThenNetOffLoans:
                                            // AvailableBalance for savings, BookBalance for
                                            // refundable investments, and positive amounts only.
                                            if (deceasedCustomerAccountDTO.Id != targetCustomerAccountDTO.Id)
                                            {
                                                var applicableAmount = (decimal) 0.00;

                                                switch ((ProductCode) deceasedCustomerAccountDTO.CustomerAccountTypeProductCode)
                                                {
                                                    case ProductCode.Savings:
                                                        applicableAmount = deceasedCustomerAccountDTO.AvailableBalance;
                                                        break;
                                                    case ProductCode.Investment:
                                                        if (deceasedCustomerAccountDTO.CustomerAccountTypeTargetProductIsRefundable)
                                                        {
                                                            applicableAmount = deceasedCustomerAccountDTO.BookBalance;
                                                        }
                                                        break;
                                                }

                                                if (applicableAmount * -1 < 0)
                                                {
                                                    // Create Journal Instance
                                                    var narration = "Consolidation From " + deceasedCustomerAccountDTO.CustomerAccountTypeTargetProductDescription + " To " + targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription;

                                                    var newJournal = JournalFactory.CreateJournal(null,
                                                                                                  postingPeriodDTO.Id,
                                                                                                  customerDTO.BranchId.Value,
                                                                                                  null,
                                                                                                  applicableAmount,
                                                                                                  narration,
                                                                                                  "Consolidation For Netting Off",
                                                                                                  deceasedCustomerAccountDTO.AccountName,
                                                                                                  moduleNavigationItemCode,
                                                                                                  (Int32)FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                                  null,
                                                                                                  serviceHeader, 0, false, false, (Int32) FinancialActivityAccount.LoanApplication);

                                                    this._journalEntryPostingService.PerformDoubleEntry(newJournal,
                                                                                                        targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                                                                                        deceasedCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                                                                                        targetCustomerAccountDTO,
                                                                                                        deceasedCustomerAccountDTO);

                                                    allJournals.Add(newJournal);
                                                }
                                            }
                                        }

                                        if (allJournals.Any())
                                        {
                                            // Each bulk save in this branch overwrites result, so
                                            // the value returned reflects the last save that ran.
                                            this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                                            {
                                                result = cb.RowCount > 0;
                                            }, allJournals);
                                        }
                                    }

                                    if (customerLoanAccountDTOs != null && customerLoanAccountDTOs.Any())
                                    {
                                        // Setup Journals
                                        var allJournals1 = new List<Journal>();

                                        // Get Product Descriptions
                                        this._customerAccountAppService.FetchCustomerAccountsProductDescription(customerLoanAccountDTOs, serviceHeader);
                                        this._customerAccountAppService.FetchCustomerAccountBalances(customerLoanAccountDTOs, serviceHeader);
                                        
                                        // Deal With Loan Penalties First
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                                        {
                                            // The full penalty is taken with no reference to the
                                            // target's balance; a loan without a penalty
                                            // receivable chart gets no penalty journal.
                                            var penaltySummation = customerLoanAccountDTO.PenaltyBalance * -1 > 0 ? customerLoanAccountDTO.PenaltyBalance * -1 : 0;

                                            // Check Penalty Payment Status
                                            if (customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.HasValue)
                                            {
                                                if (customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value != Guid.Empty)
                                                {
                                                    // Create Journal Instance
                                                    var newJournal = JournalFactory.CreateJournal(null,
                                                                                                  postingPeriodDTO.Id,
                                                                                                  customerDTO.BranchId.Value,
                                                                                                  null,
                                                                                                  penaltySummation,
                                                                                                  "Penalty Balance Transfer From " + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + " To " + targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription,
                                                                                                  "Penalty Netting Off",
                                                                                                  customerLoanAccountDTO.AccountName,
                                                                                                  moduleNavigationItemCode,
                                                                                                  (Int32) FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                                  null,
                                                                                                  serviceHeader);

                                                    this._journalEntryPostingService.PerformDoubleEntry(newJournal,
                                                                                                        customerLoanAccountDTO.CustomerAccountTypeTargetProductPenaltyReceivableChartOfAccountId.Value,
                                                                                                        targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                                                                                        customerLoanAccountDTO,
                                                                                                        targetCustomerAccountDTO);

                                                    allJournals1.Add(newJournal);
                                                }
                                            }
                                        }

                                        // Deal With Loan Interests Second
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                                        {
                                            // Interest is transferred in full as two journals, as
                                            // in the capped stage; a loan owing no interest still
                                            // gets two journals of 0.
                                            var interestSummation = customerLoanAccountDTO.InterestBalance * -1 > 0 ? customerLoanAccountDTO.InterestBalance * -1 : 0;

                                            // Create Journal Instance
                                            var newJournal1 = JournalFactory.CreateJournal(null,
                                                                                           postingPeriodDTO.Id,
                                                                                           customerDTO.BranchId.Value,
                                                                                           null,
                                                                                           interestSummation,
                                                                                           "Interest Balance Transfer From " + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + " To " + targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription,
                                                                                           "Interest Netting Off",
                                                                                           customerLoanAccountDTO.AccountName,
                                                                                           moduleNavigationItemCode,
                                                                                           (Int32)FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                           null,
                                                                                           serviceHeader);

                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal1,
                                                                                                customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestReceivableChartOfAccountId,
                                                                                                targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                                                                                customerLoanAccountDTO,
                                                                                                targetCustomerAccountDTO);

                                            allJournals1.Add(newJournal1);

                                            // Create Journal Instance
                                            var newJournal2 = JournalFactory.CreateJournal(null,
                                                                                           postingPeriodDTO.Id,
                                                                                           customerDTO.BranchId.Value,
                                                                                           null,
                                                                                           interestSummation, 
                                                                                           "Interest Balance Transfer From " + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + " To " + targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription,
                                                                                           "Interest Netting Off",
                                                                                           customerLoanAccountDTO.AccountName,
                                                                                           moduleNavigationItemCode,
                                                                                           (Int32)FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                           null,
                                                                                           serviceHeader);

                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal2,
                                                                                                customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestReceivedChartOfAccountId,
                                                                                                customerLoanAccountDTO.CustomerAccountTypeTargetProductInterestChargedChartOfAccountId,
                                                                                                customerLoanAccountDTO,
                                                                                                (Int32) ImpactBehaviour.CreditLoanGeneratesRevenue);

                                            allJournals1.Add(newJournal2);
                                        }

                                        // Deal With Loan Principals Third
                                        foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                                        {
                                            // Principal is transferred in full for every loan,
                                            // whatever its guarantee type.
                                            var principalSummation = customerLoanAccountDTO.PrincipalBalance * -1 > 0 ? customerLoanAccountDTO.PrincipalBalance * -1 : 0;

                                            // Create Journal Instance
                                            var newJournal = JournalFactory.CreateJournal(null,
                                                                                          postingPeriodDTO.Id,
                                                                                          customerDTO.BranchId.Value,
                                                                                          null,
                                                                                          principalSummation,
                                                                                          "Principal Balance Transfer From " + customerLoanAccountDTO.CustomerAccountTypeTargetProductDescription + " To " + targetCustomerAccountDTO.CustomerAccountTypeTargetProductDescription,
                                                                                          "Principal Netting Off",
                                                                                          customerLoanAccountDTO.AccountName,
                                                                                          moduleNavigationItemCode,
                                                                                          (Int32)FinancialActivityCode.OperationDoubleEntryJournal,
                                                                                          null,
                                                                                          serviceHeader);

                                            this._journalEntryPostingService.PerformDoubleEntry(newJournal,
                                                                                                customerLoanAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                                                                                targetCustomerAccountDTO.CustomerAccountTypeTargetProductChartOfAccountId,
                                                                                                customerLoanAccountDTO,
                                                                                                targetCustomerAccountDTO);

                                            allJournals1.Add(newJournal);
                                        }

                                        if (allJournals1.Any())
                                        {
                                            this._journalEntryPostingService.BulkSave(serviceHeader, cb =>
                                            {
                                                result = cb.RowCount > 0;
                                            }, allJournals1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        #region Auxiliary Methods

        /// <summary>
        /// Enriches guarantor DTOs in place for the two finds that take evaluateCommitments.
        /// Guarantors that are Pending or Removed are skipped. For the rest, CommittedShares and
        /// CurrentGuarantees come from the public evaluation, and the loan balances from the
        /// loanee's account for the same case.
        /// </summary>
        private void EvaluateLoanGuarantorCommitments(List<LoanGuarantorDTO> loanGuarantorDTOs, ServiceHeader serviceHeader)
        {
            if ((loanGuarantorDTOs != null) && loanGuarantorDTOs.Any())
            {
                foreach (var loanGuarantorDTO in loanGuarantorDTOs)
                {
                    // Only guarantors whose status is neither Removed nor Pending are evaluated;
                    // the others keep their projected values.
                    if (!((LoanGuarantorStatus)loanGuarantorDTO.Status).In(LoanGuarantorStatus.Removed, LoanGuarantorStatus.Pending))
                    {
                        // Evaluate Guarantor Commitments
                        var loanGuarantorEvaluationDTO = EvaluateLoanGuarantorCommitments(loanGuarantorDTO.CustomerId, loanGuarantorDTO.LoanProductId, loanGuarantorDTO.LoanCaseCustomerId, serviceHeader);
                        // The guarantor's own CustomerId is evaluated for this product, with
                        // LoanCaseCustomerId passed as the loanee for the employer limit. Only two
                        // of the evaluation's figures are copied back.
                        if (loanGuarantorEvaluationDTO != null)
                        {
                            loanGuarantorDTO.CommittedShares = loanGuarantorEvaluationDTO.CommittedShares;
                            loanGuarantorDTO.CurrentGuarantees = loanGuarantorEvaluationDTO.CurrentGuarantees;
                        }

                        //Upfront Try: Get Target Level Outstanding Balances On Same Loanee Account
                        if (loanGuarantorDTO.LoaneeCustomerId.HasValue)
                        {
                            // Same account lookup and fourteen-field balance copy as in
                            // FindLoanGuarantorsByCustomerId, done here for each evaluated
                            // guarantor.
                            var loaneeCustomerAccountDTOs = this._customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(loanGuarantorDTO.LoaneeCustomerId.Value, loanGuarantorDTO.LoanProductId, serviceHeader);
                            if (loaneeCustomerAccountDTOs != null && loaneeCustomerAccountDTOs.Any())
                            {
                                var loaneeCustomerAccountDTO = loaneeCustomerAccountDTOs.FirstOrDefault(x => x.LoanCaseId == loanGuarantorDTO.LoanCaseId);
                                if (loaneeCustomerAccountDTO != null)
                                {
                                    this._customerAccountAppService.FetchCustomerAccountBalances(new List<CustomerAccountDTO> { loaneeCustomerAccountDTO }, serviceHeader);
                                    loanGuarantorDTO.LoanBalanceOutstanding = loaneeCustomerAccountDTO.BookBalance;
                                    loanGuarantorDTO.LoanPrincipalBalanceOutstanding = loaneeCustomerAccountDTO.PrincipalBalance;
                                    loanGuarantorDTO.LoanInterestBalanceOutstanding = loaneeCustomerAccountDTO.InterestBalance;
                                    loanGuarantorDTO.LoanLastPayment = loaneeCustomerAccountDTO.LoanLastPayment;
                                    loanGuarantorDTO.LoanLastPrincipalPayment = loaneeCustomerAccountDTO.LoanLastPrincipalPayment;
                                    loanGuarantorDTO.LoanLastInterestPayment = loaneeCustomerAccountDTO.LoanLastInterestPayment;
                                    loanGuarantorDTO.LoanLastPaymentDueDate = loaneeCustomerAccountDTO.LoanLastPaymentDueDate;
                                    loanGuarantorDTO.LoanBalanceExpected = loaneeCustomerAccountDTO.LoanBalanceExpected;
                                    loanGuarantorDTO.LoanPrepaidAmount = loaneeCustomerAccountDTO.LoanPrepaidAmount;
                                    loanGuarantorDTO.LoanDefaultAmount = loaneeCustomerAccountDTO.LoanDefaultAmount;
                                    loanGuarantorDTO.LoanDefaultTimeline = loaneeCustomerAccountDTO.LoanDefaultTimeline;
                                    loanGuarantorDTO.LoanClassification = loaneeCustomerAccountDTO.LoanClassification;
                                    loanGuarantorDTO.LoanLossProvisionPercentage = loaneeCustomerAccountDTO.LoanLossProvisionPercentage;
                                    loanGuarantorDTO.LoanLossProvisionAmount = loaneeCustomerAccountDTO.LoanLossProvisionAmount;
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Marks each loan account Individual or Corporate from the guarantors of its loanee and
        /// product, for the principal stages of ConsolidateCustomerFundsThenNetOffLoans.
        /// </summary>
        private void EvaluateLoanGuaranteeTypes(List<CustomerAccountDTO> customerLoanAccountDTOs, ServiceHeader serviceHeader)
        {
            if (customerLoanAccountDTOs != null && customerLoanAccountDTOs.Any())
            {
                foreach (var customerLoanAccountDTO in customerLoanAccountDTOs)
                {
                    // Set Guarantee Type On Customer Loan Account
                    var loanGuarantorDTOs = FindLoanGuarantorsByLoaneeCustomerIdAndLoanProductId(customerLoanAccountDTO.CustomerId, customerLoanAccountDTO.CustomerAccountTypeTargetProductId, serviceHeader);
                    // Individual when there are no guarantors at all, or exactly one whose
                    // GuaranteeType is Individual. Example: two Individual guarantors fall through
                    // to the Corporate check and, with no Corporate one among them, leave
                    // LoanGuaranteeType as it arrived.
                    if ((loanGuarantorDTOs == null) || (loanGuarantorDTOs != null && loanGuarantorDTOs.Count == 1 && loanGuarantorDTOs.Any(x=> x.GuaranteeType == (Byte) LoanGuaranteeType.Individual)))
                    {
                            customerLoanAccountDTO.LoanGuaranteeType = (Byte) LoanGuaranteeType.Individual;
                    }
                    else if (loanGuarantorDTOs != null)
                    {
                        // Corporate as soon as any guarantor is Corporate, for example one
                        // Individual and one Corporate guarantor together.
                        if (loanGuarantorDTOs.Any(x => x.GuaranteeType == (Byte) LoanGuaranteeType.Corporate))
                        {
                            customerLoanAccountDTO.LoanGuaranteeType = (Byte) LoanGuaranteeType.Corporate;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lists the liens recorded against a loan case; returns null for an empty id or when none
        /// are found, and every caller tests for null before looping.
        /// </summary>
        private List<FixedDepositLienDTO> FindFixedDepositLiensByLoanCaseId(Guid loanCaseId, ServiceHeader serviceHeader)
        {
            if (loanCaseId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var fixedDepositLienSpecification = FixedDepositLienSpecifications.FixedDepositLienWithLoanCaseId(loanCaseId);

                    var fixedDepositLiens = this._fixedDepositLienRepository.AllMatching(fixedDepositLienSpecification, serviceHeader);
                    if (fixedDepositLiens != null && fixedDepositLiens.Any())
                    {
                        return fixedDepositLiens.ProjectedAsCollection<FixedDepositLienDTO>();
                    }
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the customer's microcredit group membership only when exactly one exists; zero
        /// or several give null, which turns off the loan-cycle override in
        /// EvaluateLoaneeCommitments.
        /// </summary>
        private MicroCreditGroupMemberDTO FindMicroCreditGroupMemberByCustomerId(Guid customerId, ServiceHeader serviceHeader)
        {
            if (customerId != Guid.Empty)
            {
                using (var scope = this._dbContextScopeFactory.CreateReadOnly(DbContextScopeOption.JoinExisting))
                {
                    var microCreditGroupMemberSpecification = MicroCreditGroupMemberSpecifications.MicroCreditGroupMemberWithCustomerId(customerId);

                    var microCreditGroupMembers = this._microCreditGroupMemberRepository.AllMatching(microCreditGroupMemberSpecification, serviceHeader);
                    if (microCreditGroupMembers != null && microCreditGroupMembers.Count() == 1)
                    {
                        // Index 0 is the only element, given the exact-count check just above.
                        return microCreditGroupMembers.ProjectedAsCollection<MicroCreditGroupMemberDTO>()[0];
                    }
                    return null;
                }
            }

            return null;
        }
	
		#endregion
    }
}
