/*
 * Creates, queries and maintains loan cases and their attached loans, repayments and deductions
 * over repositories. Each lookup opens a read-only DbContext scope and each change opens a
 * writable one. Both public AddNewLoanCase overloads build a case with LoanCaseFactory and pass it
 * to a private overload, which copies loan product settings onto it, saves it, assigns a document
 * reference number, saves again and re-reads it. EvaluateLoanCaseDeductions only builds deduction
 * DTOs. UpdateLoanCaseDeductions persists such a list by replacing all stored deductions of the
 * case, and UpdateAttachedLoans does the same for attached loans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.BackOfficeModule.Extensions;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.Extensions;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.AttachedLoanAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseDeductionAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseRepaymentAgg;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    public class LoanCaseAppService : ILoanCaseAppService
    {
        /// <summary>
        /// Each repository is used only inside a scope opened from _dbContextScopeFactory. Reads
        /// use CreateReadOnly, and writes use Create followed by SaveChanges.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanCase> _loanCaseRepository;
        private readonly IRepository<AttachedLoan> _attachedLoanRepository;
        private readonly IRepository<LoanCaseDeduction> _loanCaseDeductionRepository;
        private readonly IRepository<LoanCaseRepayment> _loanCaseRepaymentRepository;
        /// <summary>
        /// Used only to resolve the loan product of a reschedule request.
        /// </summary>
        private readonly ILoanProductAppService _loanProductAppService;
        /// <summary>
        /// Supplies the disbursement-mode tariffs that become deductions in
        /// EvaluateLoanCaseDeductions.
        /// </summary>
        private readonly ICommissionAppService _commissionAppService;
        /// <summary>
        /// Passed to GenerateDocumentReferenceNumber when a new case gets its reference.
        /// </summary>
        private readonly IServiceBrokerConfigOptions _serviceBrokerConfigOptions;

        /// <summary>
        /// Every dependency is required; any null one throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public LoanCaseAppService(IDbContextScopeFactory dbContextScopeFactory,
            IRepository<LoanCase> loanCaseRepository,
            IRepository<AttachedLoan> attachedLoanRepository,
            IRepository<LoanCaseDeduction> loanCaseDeductionRepository,
            IRepository<LoanCaseRepayment> loanCaseRepaymentRepository,
            ILoanProductAppService loanProductAppService,
            ICommissionAppService commissionAppService,
            IServiceBrokerConfigOptions serviceBrokerConfigOptions)
        {
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");

            if (loanCaseRepository == null)
                throw new ArgumentNullException("loanCaseRepository");

            if (attachedLoanRepository == null)
                throw new ArgumentNullException("attachedLoanRepository");

            if (loanCaseDeductionRepository == null)
                throw new ArgumentNullException("loanCaseDeductionRepository");

            if (loanCaseRepaymentRepository == null)
                throw new ArgumentNullException("loanCaseRepaymentRepository");

            if (loanProductAppService == null)
                throw new ArgumentNullException("loanProductAppService");

            if (commissionAppService == null)
                throw new ArgumentNullException("commissionAppService");

            if (serviceBrokerConfigOptions == null)
                throw new ArgumentNullException("serviceBrokerConfigOptions");

            _dbContextScopeFactory = dbContextScopeFactory;
            _loanCaseRepository = loanCaseRepository;
            _attachedLoanRepository = attachedLoanRepository;
            _loanCaseDeductionRepository = loanCaseDeductionRepository;
            _loanCaseRepaymentRepository = loanCaseRepaymentRepository;
            _loanProductAppService = loanProductAppService;
            _commissionAppService = commissionAppService;
            _serviceBrokerConfigOptions = serviceBrokerConfigOptions;
        }

        /// <summary>
        /// Creates an active case for the guarantor's customer and the given product, with no
        /// parent case.
        /// </summary>
        public LoanCaseDTO AddNewLoanCase(LoanGuarantorDTO loanGuarantorDTO, LoanProductDTO loanProductDTO, int termInMonths, decimal loanAmount, string remarks, string reference, ServiceHeader serviceHeader)
        {
            // A null guarantor or null product returns null with nothing saved.
            if (loanGuarantorDTO == null || loanProductDTO == null)
                return null;

            // A guarantor without a branch id falls back to Guid.Empty as the branch.
            var loanCase = LoanCaseFactory.CreateLoanCase(loanGuarantorDTO.CustomerBranchId ?? Guid.Empty, loanGuarantorDTO.CustomerId, loanProductDTO.Id, loanAmount, remarks, reference);

            return AddNewLoanCase(loanCase, loanProductDTO, termInMonths, null, serviceHeader);
        }

        /// <summary>
        /// Creates a restructured case from a reschedule request, linked as a child of the
        /// rescheduled account's loan case.
        /// </summary>
        public LoanCaseDTO AddNewLoanCase(LoanRescheduleRequestDTO loanRescheduleRequestDTO, ServiceHeader serviceHeader)
        {
            if (loanRescheduleRequestDTO == null)
                return null;

            // The product comes from the request's account type target product. If it can't be
            // found, null is returned and nothing is saved.
            var loanProductDTO = _loanProductAppService.FindLoanProduct(loanRescheduleRequestDTO.CustomerAccountCustomerAccountTypeTargetProductId, serviceHeader);

            if (loanProductDTO == null)
                return null;

            // The new loan amount is the rescheduled payment times the number of periods; for
            // example, 1,500 per period over 12 periods gives 18,000. The remarks are fixed as
            // "Loan Restructured".
            var loanCase = LoanCaseFactory.CreateLoanCase(loanRescheduleRequestDTO.BranchId, loanRescheduleRequestDTO.CustomerAccountCustomerId, loanProductDTO.Id, loanRescheduleRequestDTO.PaymentPerPeriod * loanRescheduleRequestDTO.NumberOfPeriods, "Loan Restructured", loanRescheduleRequestDTO.Reference);

            // NumberOfPeriods is used as the term in months, and CustomerAccountLoanCaseId becomes
            // the new case's ParentId.
            return AddNewLoanCase(loanCase, loanProductDTO, loanRescheduleRequestDTO.NumberOfPeriods, loanRescheduleRequestDTO.CustomerAccountLoanCaseId, serviceHeader);
        }

        public LoanCaseDTO FindLoanCase(Guid loanCaseId, ServiceHeader serviceHeader)
        {
            // An empty id returns null without a query, and a missing case also gives null.
            if (loanCaseId == Guid.Empty)
                return null;

            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var loanCase = _loanCaseRepository.Get(loanCaseId, serviceHeader);

                // Projection happens inside the read-only scope, before it is disposed.
                return loanCase == null ? null : loanCase.ProjectedAs<LoanCaseDTO>();
            }
        }

        public List<LoanCaseDTO> FindLoanCasesByCustomerIdInProcess(Guid customerId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _loanCaseRepository.AllMatching(LoanCaseSpecifications.LoanCaseWithCustomerIdInProcess(customerId), serviceHeader).ProjectedAsCollection<LoanCaseDTO>();
            }
        }

        public List<LoanCaseDTO> FindLoanCasesByCustomerIdAndLoanProductId(Guid customerId, Guid loanProductId, int[] loanCaseStatuses, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                // A null status array is replaced by an empty one, so the specification never
                // receives null.
                return _loanCaseRepository.AllMatching(LoanCaseSpecifications.LoanCaseWithCustomerIdAndLoanProductIdAndStatuses(customerId, loanProductId, loanCaseStatuses ?? new int[0]), serviceHeader).ProjectedAsCollection<LoanCaseDTO>();
            }
        }

        /// <summary>
        /// Maps the auxiliary condition to the loan case statuses it covers, then delegates to the
        /// status-based search.
        /// </summary>
        public List<LoanCaseDTO> FindLoanCasesByCustomerIdAndLoanProductIdAndAuxiliaryLoanCondition(Guid customerId, Guid loanProductId, int auxiliaryLoanCondition, ServiceHeader serviceHeader)
        {
            int[] loanCaseStatuses;

            // The int is cast to AuxiliaryLoanCondition; for example, LoanCaseAppraisedThreshold
            // searches cases that are Appraised or Approved.
            switch ((AuxiliaryLoanCondition)auxiliaryLoanCondition)
            {
                case AuxiliaryLoanCondition.LoanCaseProcessingThreshold:
                    loanCaseStatuses = new[] { (int)LoanCaseStatus.Registered };
                    break;
                case AuxiliaryLoanCondition.LoanCaseAppraisedThreshold:
                    loanCaseStatuses = new[] { (int)LoanCaseStatus.Appraised, (int)LoanCaseStatus.Approved };
                    break;
                case AuxiliaryLoanCondition.LoanCaseAuditThreshold:
                    loanCaseStatuses = new[] { (int)LoanCaseStatus.Audited };
                    break;
                case AuxiliaryLoanCondition.LoanCaseGrantedThreshold:
                    loanCaseStatuses = new[] { (int)LoanCaseStatus.Active };
                    break;
                // Any other value, including undefined integers, returns an empty list without
                // querying.
                default:
                    return new List<LoanCaseDTO>();
            }

            return FindLoanCasesByCustomerIdAndLoanProductId(customerId, loanProductId, loanCaseStatuses, serviceHeader);
        }

        /// <summary>
        /// Loads the attached loans of a case, optionally drops the fully settled ones, and
        /// projects the rest to DTOs.
        /// </summary>
        public List<AttachedLoanDTO> FindAttachedLoansByLoanCaseId(Guid loanCaseId, bool excludeSettledLoans, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                var attachedLoans = _attachedLoanRepository.AllMatching(AttachedLoanSpecifications.AttachedLoanWithLoanCaseId(loanCaseId), serviceHeader);

                // A loan counts as settled only when its principal, interest, penalty and
                // carry-forwards balances are all zero; for example, balances 0, 0, 0 and 150 keep
                // the loan.
                if (excludeSettledLoans)
                    attachedLoans = attachedLoans.Where(x => x.PrincipalBalance != 0m || x.InterestBalance != 0m || x.PenaltyBalance != 0m || x.CarryForwardsBalance != 0m).ToList();

                return attachedLoans.ProjectedAsCollection<AttachedLoanDTO>();
            }
        }

        /// <summary>
        /// Replaces the attached loans of a case with the given list, in one writable scope and one
        /// save.
        /// </summary>
        public bool UpdateAttachedLoans(Guid loanCaseId, List<AttachedLoanDTO> attachedLoanDTOs, ServiceHeader serviceHeader)
        {
            // An empty id or a null list returns false with no change. An empty list is accepted
            // and removes every attached loan of the case.
            if (loanCaseId == Guid.Empty || attachedLoanDTOs == null)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Existing rows are removed before the new ones are added, so calling this twice
                // with the same list leaves one copy, not two.
                _attachedLoanRepository.AllMatching(AttachedLoanSpecifications.AttachedLoanWithLoanCaseId(loanCaseId), serviceHeader)
                    .ForEach(x => _attachedLoanRepository.Remove(x, serviceHeader));

                foreach (var attachedLoanDTO in attachedLoanDTOs)
                {
                    var attachedLoan = AttachedLoanFactory.CreateAttachedLoan(loanCaseId, attachedLoanDTO.CustomerAccountId, attachedLoanDTO.PrincipalBalance, attachedLoanDTO.InterestBalance,
                        attachedLoanDTO.PenaltyBalance, attachedLoanDTO.CarryForwardsBalance, attachedLoanDTO.ClearanceCharges, attachedLoanDTO.PartialPrincipalOffset);

                    _attachedLoanRepository.Add(attachedLoan, serviceHeader);
                }

                // Any SaveChanges result of zero or more gives true, so a completed save reports
                // success even when it writes no rows.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        public List<LoanCaseRepaymentDTO> FindLoanCaseRepayments(Guid loanCaseId, ServiceHeader serviceHeader)
        {
            using (_dbContextScopeFactory.CreateReadOnly())
            {
                return _loanCaseRepaymentRepository.AllMatching(LoanCaseRepaymentSpecifications.LoanCaseRepaymentWithLoanCaseId(loanCaseId), serviceHeader).ProjectedAsCollection<LoanCaseRepaymentDTO>();
            }
        }

        /// <summary>
        /// Builds deduction DTOs for a case in three groups, in this order: attached loan balances,
        /// disbursement tariffs, then other deductions. It does not touch storage.
        /// </summary>
        public List<LoanCaseDeductionDTO> EvaluateLoanCaseDeductions(LoanCaseDTO loanCaseDTO, LoanDisbursementModeDTO loanDisbursementModeDTO, List<AttachedLoanDTO> attachedLoanDTOs, List<LoanCaseDeductionDTO> otherDeductionDTOs, ServiceHeader serviceHeader)
        {
            var loanCaseDeductionDTOs = new List<LoanCaseDeductionDTO>();

            // A null case yields an empty list, not null.
            if (loanCaseDTO == null)
                return loanCaseDeductionDTOs;

            // A null attached loan list is treated as empty.
            foreach (var attachedLoanDTO in attachedLoanDTOs ?? new List<AttachedLoanDTO>())
            {
                // Balances are negated, so only a negative balance yields a positive deduction.
                // With a principal balance of -5,000 and a partial offset of 2,000, the deduction
                // is min(5,000, 2,000) = 2,000, while an offset of 8,000 caps at 5,000.
                var principal = attachedLoanDTO.PartialPrincipalOffset.HasValue ? Math.Min(attachedLoanDTO.PrincipalBalance * -1, attachedLoanDTO.PartialPrincipalOffset.Value) : attachedLoanDTO.PrincipalBalance * -1;

                AddDeduction(loanCaseDeductionDTOs, loanCaseDTO.Id, attachedLoanDTO.CustomerAccountId, LoanCaseDeductionCategory.AttachedPrincipal, attachedLoanDTO.CustomerAccountTypeTargetProductDescription, principal);
                // Interest and penalties are negated in full, and AddDeduction drops any amount
                // that comes out zero or negative.
                AddDeduction(loanCaseDeductionDTOs, loanCaseDTO.Id, attachedLoanDTO.CustomerAccountId, LoanCaseDeductionCategory.AttachedInterest, attachedLoanDTO.CustomerAccountTypeTargetProductDescription, attachedLoanDTO.InterestBalance * -1);
                AddDeduction(loanCaseDeductionDTOs, loanCaseDTO.Id, attachedLoanDTO.CustomerAccountId, LoanCaseDeductionCategory.AttachedPenalties, attachedLoanDTO.CustomerAccountTypeTargetProductDescription, attachedLoanDTO.PenaltyBalance * -1);
            }

            // Tariffs are added only for a mode with a non-empty id, computed on the case's
            // approved amount. A null chart of account id is passed as Guid.Empty.
            if (loanDisbursementModeDTO != null && loanDisbursementModeDTO.Id != Guid.Empty)
            {
                var tariffs = _commissionAppService.ComputeTariffsByLoanDisbursementModeId(loanDisbursementModeDTO.Id, loanCaseDTO.ApprovedAmount, loanDisbursementModeDTO.ChartOfAccountId ?? Guid.Empty, 0, loanDisbursementModeDTO.Description, serviceHeader, true);

                if (tariffs != null)
                    tariffs.ForEach(tariff => AddDeduction(loanCaseDeductionDTOs, loanCaseDTO.Id, null, LoanCaseDeductionCategory.Tariffs, tariff.Description, tariff.Amount));
            }

            // Other deductions are kept as given, but only those with a positive amount; their
            // LoanCaseId is not reset to this case.
            if (otherDeductionDTOs != null)
                loanCaseDeductionDTOs.AddRange(otherDeductionDTOs.Where(x => x.Amount > 0m));

            return loanCaseDeductionDTOs;
        }

        /// <summary>
        /// Replaces the stored deductions of a case with the given list, such as one produced by
        /// EvaluateLoanCaseDeductions.
        /// </summary>
        public bool UpdateLoanCaseDeductions(Guid loanCaseId, List<LoanCaseDeductionDTO> loanCaseDeductionDTOs, ServiceHeader serviceHeader)
        {
            // An empty id or a null list returns false. An empty list removes every deduction of
            // the case.
            if (loanCaseId == Guid.Empty || loanCaseDeductionDTOs == null)
                return false;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                // Old deductions are removed first, so the save leaves exactly the given list.
                // Each new row takes loanCaseId from the parameter, not from the DTO.
                _loanCaseDeductionRepository.AllMatching(LoanCaseDeductionSpecifications.LoanCaseDeductionWithLoanCaseId(loanCaseId), serviceHeader)
                    .ForEach(x => _loanCaseDeductionRepository.Remove(x, serviceHeader));

                foreach (var loanCaseDeductionDTO in loanCaseDeductionDTOs)
                {
                    var loanCaseDeduction = LoanCaseDeductionFactory.CreateLoanCaseDeduction(loanCaseId, loanCaseDeductionDTO.CustomerAccountId, loanCaseDeductionDTO.Category, loanCaseDeductionDTO.Description, loanCaseDeductionDTO.Amount);

                    _loanCaseDeductionRepository.Add(loanCaseDeduction, serviceHeader);
                }

                // Any completed save, including one that writes zero rows, returns true.
                return dbContextScope.SaveChanges(serviceHeader) >= 0;
            }
        }

        /// <summary>
        /// Completes and stores a new case. It copies the product's interest and registration
        /// settings onto the case, marks it Active with the disbursed amount equal to the approved
        /// amount, saves, assigns a document reference and saves again.
        /// </summary>
        private LoanCaseDTO AddNewLoanCase(LoanCase loanCase, LoanProductDTO loanProductDTO, int termInMonths, Guid? parentId, ServiceHeader serviceHeader)
        {
            loanCase.ParentId = parentId;
            // DisbursedAmount mirrors whatever ApprovedAmount the factory set, and DisbursedDate
            // is the local clock time.
            loanCase.DisbursedAmount = loanCase.ApprovedAmount;
            loanCase.DisbursedDate = DateTime.Now;
            loanCase.LoanInterestAnnualPercentageRate = (double)loanProductDTO.LoanInterestAnnualPercentageRate;
            loanCase.LoanInterestChargeMode = (int)loanProductDTO.LoanInterestChargeMode;
            loanCase.LoanInterestRecoveryMode = (int)loanProductDTO.LoanInterestRecoveryMode;
            loanCase.LoanInterestCalculationMode = (int)loanProductDTO.LoanInterestCalculationMode;
            // The term is at least one month: 0 or -3 become 1, while 12 stays 12.
            loanCase.LoanRegistrationTermInMonths = Math.Max(1, termInMonths);
            loanCase.LoanRegistrationPaymentFrequencyPerYear = (int)loanProductDTO.LoanRegistrationPaymentFrequencyPerYear;
            loanCase.LoanRegistrationGracePeriod = (int)loanProductDTO.LoanRegistrationGracePeriod;
            loanCase.LoanRegistrationRoundingType = (int)loanProductDTO.LoanRegistrationRoundingType;
            loanCase.LoanRegistrationMinimumInterestAmount = loanProductDTO.LoanRegistrationMinimumInterestAmount;
            loanCase.LoanRegistrationLoanProductSection = (int)loanProductDTO.LoanRegistrationLoanProductSection;
            loanCase.LoanRegistrationMicrocredit = loanProductDTO.LoanRegistrationMicrocredit;
            loanCase.LoanRegistrationChargeDeductiblesFee = loanProductDTO.LoanRegistrationChargeDeductiblesFee;
            loanCase.LoanRegistrationRebasePaymentDueDate = loanProductDTO.LoanRegistrationRebasePaymentDueDate;
            loanCase.LoanRegistrationPermitPartialOffsetting = loanProductDTO.LoanRegistrationPermitPartialOffsetting;
            // New cases go straight to Active status.
            loanCase.Status = (int)LoanCaseStatus.Active;

            using (var dbContextScope = _dbContextScopeFactory.Create())
            {
                _loanCaseRepository.Add(loanCase, serviceHeader);

                // The first save comes before the reference is generated, because the reference is
                // built from the DTO projected from the saved case.
                dbContextScope.SaveChanges(serviceHeader);

                var loanCaseDTO = loanCase.ProjectedAs<LoanCaseDTO>();

                loanCaseDTO.GenerateDocumentReferenceNumber(_serviceBrokerConfigOptions, serviceHeader);

                // The number generated on the DTO is copied back to the entity, and the second
                // save persists it within the same scope.
                loanCase.DocumentReferenceNumber = loanCaseDTO.DocumentReferenceNumber;

                dbContextScope.SaveChanges(serviceHeader);
            }

            // The result is re-read in a fresh read-only scope rather than projected from the
            // tracked entity.
            return FindLoanCase(loanCase.Id, serviceHeader);
        }

        /// <summary>
        /// Adds a deduction only when its amount is above zero. Zero and negative amounts are
        /// silently skipped, which is how settled or credit balances drop out.
        /// </summary>
        private static void AddDeduction(List<LoanCaseDeductionDTO> loanCaseDeductionDTOs, Guid loanCaseId, Guid? customerAccountId, LoanCaseDeductionCategory category, string description, decimal amount)
        {
            if (amount > 0m)
                loanCaseDeductionDTOs.Add(new LoanCaseDeductionDTO { LoanCaseId = loanCaseId, CustomerAccountId = customerAccountId, Category = (int)category, Description = description, Amount = amount });
        }
    }
}
