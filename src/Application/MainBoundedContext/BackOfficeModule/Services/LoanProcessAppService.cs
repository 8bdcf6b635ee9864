/*
 * Assembles what a loan registration needs before a customer applies for a given loan product. It
 * runs gating checks that throw InvalidOperationException, and it works out the maximum principal
 * the customer may request, income figures, appraisal factors taken from standing orders, attached
 * outstanding loans with clearance charges, and a deductions schedule.
 * FindLoanEligibilityPrerequisitesAsync runs the whole pipeline in one pass and fills a single
 * LoanProcessDTO. The other public methods each recompute one slice of that work with the same
 * rules, so a caller can refresh part of the picture. Every method starts from a fresh
 * LoanProcessDTO and reads data only through the injected app services. Within the eligibility
 * pass, later steps read figures that earlier steps stored on the result, so the order of its
 * steps matters.
 */
#region Using Directives

using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;

using Application.MainBoundedContext.AccountsModule.Services;
using Application.MainBoundedContext.AlternateChannelsModule.Services;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Application.MainBoundedContext.DTO.HumanResourcesModule;
using Application.MainBoundedContext.DTO.RegistryModule;
using Application.MainBoundedContext.HumanResourcesModule.Services;
using Application.MainBoundedContext.RegistryModule.Services;
using Application.MainBoundedContext.Services;
using Application.Seedwork;
using Domain.MainBoundedContext.BackOfficeModule;
using Domain.Seedwork;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Utils;

using Domain.MainBoundedContext.RegistryModule;

#endregion

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    ///   LoanProcessAppService
    /// </summary>
    public class LoanProcessAppService : ILoanProcessAppService
    {
        /// <summary>
        /// Read-only collaborators, each injected once through the constructor, null-checked there
        /// and never reassigned. Every lookup, balance fetch and calculation in the class goes
        /// through them, and the class keeps no per-request data in fields, so each call works only
        /// on its own local result.
        /// </summary>
        private readonly ICustomerAccountAppService _customerAccountAppService;
        private readonly ICustomerAppService _customerAppService;
        private readonly ILoanProductAppService _loanProductAppService;
        private readonly ILoanProductExemptionAppService _loanProductExemptionAppService;
        private readonly IConditionalLendingAppService _conditionalLendingAppService;
        /// <summary>
        /// Supplies loan cases in process, loan cases matched to threshold conditions, and the
        /// deductions evaluation used by the deductions schedule.
        /// </summary>
        private readonly ILoanCaseAppService _loanCaseAppService;
        /// <summary>
        /// Supplies the guarantor records of the loanee and the commitment evaluation. That
        /// evaluation provides the investments balance, the investments multiplier and the
        /// outstanding balances divisor.
        /// </summary>
        private readonly ILoanGuarantorAppService _loanGuarantorAppService;
        /// <summary>
        /// Its unlocked income adjustments become appraisal factors in both the eligibility pass
        /// and the appraisal factors method.
        /// </summary>
        private readonly IIncomeAdjustmentAppService _incomeAdjustmentAppService;
        /// <summary>
        /// Supplies the credit batch entries used by the CreditBatch income assessment mode.
        /// </summary>
        private readonly ICreditBatchAppService _creditBatchAppService;
        /// <summary>
        /// Supplies pay slips, which replace credit batch income for administrative customers.
        /// </summary>
        private readonly IPaySlipAppService _paySlipAppService;
        /// <summary>
        /// Used only to confirm that the customer's passport and signature image ids resolve to
        /// stored media during the minimums check.
        /// </summary>
        private readonly IMediaAppService _mediaAppService;
        private readonly IEmployeeAppService _employeeAppService;
        private readonly IMembershipClassAppService _membershipClassAppService;
        private readonly ISavingsProductAppService _savingsProductAppService;
        /// <summary>
        /// Resolves the disbursement mode linked to a savings product, or the default mode when no
        /// savings product qualifies.
        /// </summary>
        private readonly ILoanDisbursementModeAppService _loanDisbursementModeAppService;
        /// <summary>
        /// Supplies the credit scores copied into the eligibility result; no other method here
        /// reads it.
        /// </summary>
        private readonly IMobileLoanAppService _mobileLoanAppService;
        private readonly ICustomerAccountSignatoryAppService _customerAccountSignatoryAppService;
        private readonly ICustomerAccountOverdraftProtectionAppService _customerAccountOverdraftProtectionAppService;
        /// <summary>
        /// Computes loan clearance tariffs for attached loan accounts whose product charges a
        /// clearance fee; the charge is the sum of the returned tariff amounts.
        /// </summary>
        private readonly ICommissionAppService _commissionAppService;
        /// <summary>
        /// Finds standing orders by beneficiary customer or by beneficiary account. They feed the
        /// appraisal factors, the repayment details of attached loans and the result's standing
        /// order list.
        /// </summary>
        private readonly IStandingOrderAppService _standingOrderAppService;
        /// <summary>
        /// Source of dividends payable, fixed deposits payable and the cross-foot income
        /// evaluation. Those three figures come from here rather than from account balances.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        /// <summary>
        /// Currency format shared by all calls and only read after construction. Its currency
        /// symbol is empty, so amounts formatted with "C" show only the number, for example 50000
        /// as 50,000.00.
        /// </summary>
        private readonly NumberFormatInfo _nfi;

        /// <summary>
        /// Every dependency is mandatory. The first null argument, checked in parameter order,
        /// raises ArgumentNullException naming that parameter. Fields are assigned only after all
        /// the checks pass, so a partly wired instance is never created.
        /// </summary>
        public LoanProcessAppService(ICustomerAccountAppService customerAccountAppService, ICustomerAppService customerAppService,
            ILoanProductAppService loanProductAppService, ILoanProductExemptionAppService loanProductExemptionAppService,
            IConditionalLendingAppService conditionalLendingAppService,
            ILoanCaseAppService loanCaseAppService, ILoanGuarantorAppService loanGuarantorAppService,
            IIncomeAdjustmentAppService incomeAdjustmentAppService,
            ICreditBatchAppService creditBatchAppService, IPaySlipAppService paySlipAppService,
            IMediaAppService mediaAppService, IEmployeeAppService employeeAppService, IMembershipClassAppService membershipClassAppService, ISavingsProductAppService savingsProductAppService, ILoanDisbursementModeAppService loanDisbursementModeAppService, IMobileLoanAppService mobileLoanAppService, ICustomerAccountSignatoryAppService customerAccountSignatoryAppService, ICustomerAccountOverdraftProtectionAppService customerAccountOverdraftProtectionAppService, ICommissionAppService commissionAppService, IStandingOrderAppService standingOrderAppService, ISqlCommandAppService sqlCommandAppService)
        {
            if (customerAccountAppService == null)
                throw new ArgumentNullException("customerAccountAppService");
            if (customerAppService == null)
                throw new ArgumentNullException("customerAppService");
            if (loanProductAppService == null)
                throw new ArgumentNullException("loanProductAppService");
            if (loanProductExemptionAppService == null)
                throw new ArgumentNullException("loanProductExemptionAppService");
            if (conditionalLendingAppService == null)
                throw new ArgumentNullException("conditionalLendingAppService");
            if (loanCaseAppService == null)
                throw new ArgumentNullException("loanCaseAppService");
            if (loanGuarantorAppService == null)
                throw new ArgumentNullException("loanGuarantorAppService");
            if (incomeAdjustmentAppService == null)
                throw new ArgumentNullException("incomeAdjustmentAppService");
            if (creditBatchAppService == null)
                throw new ArgumentNullException("creditBatchAppService");
            if (paySlipAppService == null)
                throw new ArgumentNullException("paySlipAppService");
            if (mediaAppService == null)
                throw new ArgumentNullException("mediaAppService");
            if (employeeAppService == null)
                throw new ArgumentNullException("employeeAppService");
            if (membershipClassAppService == null)
                throw new ArgumentNullException("membershipClassAppService");
            if (savingsProductAppService == null)
                throw new ArgumentNullException("savingsProductAppService");
            if (loanDisbursementModeAppService == null)
                throw new ArgumentNullException("loanDisbursementModeAppService");
            if (mobileLoanAppService == null)
                throw new ArgumentNullException("mobileLoanAppService");
            if (customerAccountSignatoryAppService == null)
                throw new ArgumentNullException("customerAccountSignatoryAppService");
            if (customerAccountOverdraftProtectionAppService == null)
                throw new ArgumentNullException("customerAccountOverdraftProtectionAppService");
            if (commissionAppService == null)
                throw new ArgumentNullException("commissionAppService");
            if (standingOrderAppService == null)
                throw new ArgumentNullException("standingOrderAppService");
            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");
            this._customerAccountAppService = customerAccountAppService;
            this._customerAppService = customerAppService;
            this._loanProductAppService = loanProductAppService;
            this._loanProductExemptionAppService = loanProductExemptionAppService;
            this._conditionalLendingAppService = conditionalLendingAppService;
            this._loanCaseAppService = loanCaseAppService;
            this._loanGuarantorAppService = loanGuarantorAppService;
            this._incomeAdjustmentAppService = incomeAdjustmentAppService;
            this._creditBatchAppService = creditBatchAppService;
            this._paySlipAppService = paySlipAppService;
            this._mediaAppService = mediaAppService;
            this._employeeAppService = employeeAppService;
            this._membershipClassAppService = membershipClassAppService;
            this._savingsProductAppService = savingsProductAppService;
            this._loanDisbursementModeAppService = loanDisbursementModeAppService;
            this._mobileLoanAppService = mobileLoanAppService;
            this._customerAccountSignatoryAppService = customerAccountSignatoryAppService;
            this._customerAccountOverdraftProtectionAppService = customerAccountOverdraftProtectionAppService;
            this._sqlCommandAppService = sqlCommandAppService;
            this._commissionAppService = commissionAppService;
            this._standingOrderAppService = standingOrderAppService;
            // Built once here and reused by every formatting call. It is not changed after the
            // empty currency symbol is set, so concurrent calls only read it.
            _nfi = new NumberFormatInfo();
            _nfi.CurrencySymbol = string.Empty;
        }

        /// <summary>
        /// Full eligibility pass for one customer and one loan product. Hard checks run first and
        /// throw InvalidOperationException with a readable message. Next the maximum amount is set
        /// from the product or from the auxiliary conditions. Then guarantors, accounts,
        /// disbursement mode, product settings, appraisal factors, income, minimums and attached
        /// loans are gathered into one LoanProcessDTO. Soft problems do not throw; they become
        /// lines in Information. Empty ids, or a customer or product that cannot be found, return
        /// the unfilled DTO instead of throwing.
        /// </summary>
        public async System.Threading.Tasks.Task<LoanProcessDTO> FindLoanEligibilityPrerequisitesAsync(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader)
        {
            var result = new LoanProcessDTO();
            // An empty id for either argument yields the new, unfilled result rather than an
            // exception, so callers must handle a result with no loan case data filled in.
            if (loanProductId == Guid.Empty || customerId == Guid.Empty)
                return result;

            var customerDTO = _customerAppService.FindCustomer(customerId, serviceHeader);
            var loanProductDTO = _loanProductAppService.FindLoanProduct(loanProductId, serviceHeader);
            // Same outcome when either lookup finds nothing: no exception is raised, just the
            // unfilled result is returned.
            if (customerDTO == null || loanProductDTO == null)
                return result;
            // Collects non-blocking warnings from the account scan below and from the minimums
            // check. It is published as Information only inside the minimums block, so the account
            // warnings reach the caller only when that block runs and at least one line exists.
            var minimumsBuilder = new System.Collections.Generic.List<string>();

            // Hard checks run in a fixed order, and each throws on failure, so only the first
            // problem is reported: a locked customer, a record not Verified, membership neither
            // Active nor Matured, then a membership period below the product's minimum. For
            // example, a 3-month member applying for a product that requires 6 months fails the
            // last check.
            if (customerDTO.IsLocked)
                throw new InvalidOperationException("Customer is locked.");
            if (!customerDTO.RecordStatus.In((int)RecordStatus.Verified))
                throw new InvalidOperationException("Customer record status is " + customerDTO.RecordStatusDescription + ".");
            if (!customerDTO.MembershipStatus.In((int)MembershipStatus.Active, (int)MembershipStatus.Matured))
                throw new InvalidOperationException("Customer membership status is " + customerDTO.MembershipStatusDescription + ".");
            if (customerDTO.MembershipPeriod < loanProductDTO.LoanRegistrationMinimumMembershipPeriod)
                throw new InvalidOperationException(string.Format("Sorry, but loan product '{0}' REQUIRES a minimum membership period of {1} month(s).", loanProductDTO.Description.Trim(), loanProductDTO.LoanRegistrationMinimumMembershipPeriod));
            // Only customers with an employee record face this check, and only when that
            // employee's branch company enforces sanity checks. Any loan case still in process
            // then blocks the application. The message lists every such case on its own line, with
            // product, padded serial number and status.
            var employeeDTO = _employeeAppService.FindEmployeeByCustomerId(customerDTO.Id, serviceHeader);
            if (employeeDTO != null)
            {
                if (employeeDTO.BranchCompanyEnforceLoanApplicationSanityChecks)
                {
                    // The fetched list stays on the result. When it comes back empty, the
                    // in-process lookup near the end fetches it again and sorts it.
                    result.LoanCaseDTOs = _loanCaseAppService.FindLoanCasesByCustomerIdInProcess(customerDTO.Id, serviceHeader);
                    if (result.LoanCaseDTOs != null && result.LoanCaseDTOs.Any())
                    {
                        var stringBuilder = new StringBuilder();
                        foreach (var loanCaseDTO in result.LoanCaseDTOs)
                        {
                            stringBuilder.AppendLine("Customer has " + loanCaseDTO.LoanProductDescription + " application in process - Loan# " + loanCaseDTO.PaddedSerialNumber + " : " + loanCaseDTO.StatusDescription);
                        }
                        throw new InvalidOperationException(stringBuilder.ToString());
                    }
                }
            }

            // Any exemption entry for this customer and product blocks the application, whatever
            // the entry holds.
            var loanProductExemptionEntries = await _loanProductExemptionAppService.FindLoanProductExemptionEntriesByCustomerIdAndLoanProductIdAsync(customerId, loanProductId, serviceHeader);
            if (loanProductExemptionEntries != null && loanProductExemptionEntries.Any())
                throw new InvalidOperationException("Sorry, but the selected customer is exempted from loan product '" + loanProductDTO.Description.Trim() + "' application.");

            // Loan balance for the requested product across all the customer's accounts for it.
            // Balances are fetched into the DTOs first, then each account adds BookBalance plus
            // CarryForwardsBalance. Owed amounts are negative: book -40,000 and carry forwards
            // -2,000 give -42,000. With no accounts, the balance keeps its initial value.
            var loanProductCustomerAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, loanProductId, serviceHeader);
            if (loanProductCustomerAccountDTOs != null)
            {
                if (loanProductCustomerAccountDTOs.Any())
                {
                    _customerAccountAppService.FetchCustomerAccountBalances(loanProductCustomerAccountDTOs, serviceHeader);
                    result.LoanCaseDTO.LoanProductLoanBalance = loanProductCustomerAccountDTOs.Sum(x => x.BookBalance + x.CarryForwardsBalance);
                }
            }
            // Negating the balance turns an owed amount into a positive figure, so -42,000 becomes
            // 42,000 and trips the check when the product rejects members with a balance. A zero
            // or credit balance passes.
            if (loanProductDTO.LoanRegistrationRejectIfMemberHasBalance && (result.LoanCaseDTO.LoanProductLoanBalance * -1) > 0)
                throw new InvalidOperationException("Sorry, but loan product '" + loanProductDTO.Description.Trim() + "' IS NOT open to members with an outstanding balance.");

            // The product's configured maximum applies unless a condition below computes one from
            // dividends, fixed deposits or a prior loan case.
            result.LoanCaseDTO.LoanRegistrationMaximumAmount = loanProductDTO.LoanRegistrationMaximumAmount;

            // Auxiliary conditions fall into two groups. In the first group, each condition either
            // adds a failure message or, for dividends and fixed deposits, replaces the maximum
            // amount. The second group derives the maximum from an earlier loan case. Conditions
            // outside both lists are ignored. Messages from both groups are gathered and thrown
            // together at the end, so every failed condition is reported at once.
            var auxiliaryLoanConditions = _loanProductAppService.FindLoanProductAuxiliaryConditions(loanProductId, serviceHeader);
            if (auxiliaryLoanConditions != null && auxiliaryLoanConditions.Any())
            {
                var conditionsStringBuilder = new StringBuilder();

                // Conditions are handled in the order the service returns them. When both the
                // dividends and the fixed deposits conditions pass, the one later in that order
                // sets the final maximum and percentage, and the threshold group below can
                // overwrite both again.
                var nonExclusives = auxiliaryLoanConditions.Where(x =>
                    x.Condition == (int) AuxiliaryLoanCondition.TargetLoanRequiredBalanceGreaterThanZero ||
                    x.Condition == (int) AuxiliaryLoanCondition.ConditionalLending ||
                    x.Condition == (int) AuxiliaryLoanCondition.AttachedDividendsBalance ||
                    x.Condition == (int) AuxiliaryLoanCondition.FixedDepositsBalance);
                var mutuallyExclusiveLoanCaseStates = auxiliaryLoanConditions.Where(x =>
                    x.Condition == (int) AuxiliaryLoanCondition.LoanCaseGrantedThreshold ||
                    x.Condition == (int) AuxiliaryLoanCondition.LoanCaseProcessingThreshold ||
                    x.Condition == (int) AuxiliaryLoanCondition.LoanCaseAppraisedThreshold ||
                    x.Condition == (int) AuxiliaryLoanCondition.LoanCaseAuditThreshold);

                if (nonExclusives != null && nonExclusives.Any())
                {
                    foreach (var conditionalLoan in nonExclusives)
                    {
                        switch ((AuxiliaryLoanCondition)conditionalLoan.Condition)
                        {
                            case AuxiliaryLoanCondition.TargetLoanRequiredBalanceGreaterThanZero:
                                // Fails when the customer has any account for the target loan
                                // product with a negative book balance, that is, an amount still
                                // owed on it. The message names this product, the condition
                                // description and the target product.
                                var targetLoanAccounts = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, conditionalLoan.TargetLoanProductId, serviceHeader);
                                _customerAccountAppService.FetchCustomerAccountBalances(targetLoanAccounts, serviceHeader);
                                if (targetLoanAccounts != null && targetLoanAccounts.Any(x => (x.BookBalance * -1) > 0))
                                    conditionsStringBuilder.AppendLine(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), conditionalLoan.ConditionDescription, String.Format("{0}", conditionalLoan.TargetLoanProductDescription).Trim()));
                                break;
                            case AuxiliaryLoanCondition.ConditionalLending:
                                // Fails unless the conditional lending service reports the
                                // customer as listed for the target product.
                                var existsInConditionalLendingList = await _conditionalLendingAppService.FetchCustomerConditionalLendingStatusAsync(customerId, conditionalLoan.TargetLoanProductId, serviceHeader);
                                if (!existsInConditionalLendingList)
                                   conditionsStringBuilder.AppendLine(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), conditionalLoan.ConditionDescription, String.Format("{0}", conditionalLoan.TargetLoanProductDescription).Trim()));
                                break;
                            case AuxiliaryLoanCondition.AttachedDividendsBalance:
                                // Dividends payable caps the maximum. Negating the amount and
                                // testing below zero means the amount itself is positive. The cap
                                // is the condition's percentage of that amount, computed in double
                                // and rounded to four decimals: 60 percent of 25,000 gives 15,000.
                                // A zero or negative amount fails the condition instead of
                                // changing the maximum.
                                var dividendsPayable = _sqlCommandAppService.ComputeDividendsPayable(customerId, serviceHeader);
                                if (dividendsPayable * -1 < 0)
                                {
                                    result.LoanCaseDTO.MaximumAmountPercentage = conditionalLoan.MaximumEligiblePercentage;
                                    result.LoanCaseDTO.LoanRegistrationMaximumAmount = Math.Round(Convert.ToDecimal(result.LoanCaseDTO.MaximumAmountPercentage * Convert.ToDouble(dividendsPayable) / 100), 4);
                                }
                                else
                                    conditionsStringBuilder.AppendLine(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), conditionalLoan.ConditionDescription, String.Format("{0}", conditionalLoan.TargetLoanProductDescription).Trim()));
                                break;
                            case AuxiliaryLoanCondition.FixedDepositsBalance:
                                // Same rule as dividends, applied to fixed deposits payable: 80
                                // percent of 10,000 gives a maximum of 8,000. A non-positive
                                // amount adds a failure message and leaves the maximum as it was.
                                var fixedDepositsPayable = _sqlCommandAppService.ComputeFixedDepositsPayable(customerId, serviceHeader);
                                if (fixedDepositsPayable * -1 < 0)
                                {
                                    result.LoanCaseDTO.MaximumAmountPercentage = conditionalLoan.MaximumEligiblePercentage;
                                    result.LoanCaseDTO.LoanRegistrationMaximumAmount = Math.Round(Convert.ToDecimal(result.LoanCaseDTO.MaximumAmountPercentage * Convert.ToDouble(fixedDepositsPayable) / 100), 4);
                                }
                                else
                                    conditionsStringBuilder.AppendLine(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), conditionalLoan.ConditionDescription, String.Format("{0}", conditionalLoan.TargetLoanProductDescription).Trim()));
                                break;
                        }
                    }
                }
                if (mutuallyExclusiveLoanCaseStates != null && mutuallyExclusiveLoanCaseStates.Any())
                {
                    // Pairs each threshold condition with the earlier loan cases that the loan
                    // case service matches for it. Conditions with no cases are left out, so an
                    // empty list means no threshold condition found any case.
                    var targetList = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<LoanProductAuxiliaryConditionDTO, System.Collections.Generic.List<LoanCaseDTO>>>();
                    foreach (var state in mutuallyExclusiveLoanCaseStates)
                    {
                        var exclusiveLoanCases = _loanCaseAppService.FindLoanCasesByCustomerIdAndLoanProductIdAndAuxiliaryLoanCondition(customerId, state.TargetLoanProductId, state.Condition, serviceHeader);
                        if (exclusiveLoanCases != null && exclusiveLoanCases.Any())
                        {
                            targetList.Add(new System.Collections.Generic.KeyValuePair<LoanProductAuxiliaryConditionDTO, System.Collections.Generic.List<LoanCaseDTO>>(state, exclusiveLoanCases));
                        }
                    }
                    if (targetList.Any())
                    {
                        foreach (var kvp in targetList)
                        {
                            if (kvp.Value != null && kvp.Value.Any())
                            {
                                foreach (var loanCase in kvp.Value)
                                {
                                    // Every case of every matched condition overwrites ParentId,
                                    // the percentage and, for three condition types, the maximum,
                                    // so the returned values come from the final case of the final
                                    // pair. Granted and processing thresholds take the percentage
                                    // of approved amount minus attached loans balance: 50 percent
                                    // of (100,000 - 20,000) gives 40,000. Appraised thresholds use
                                    // the appraised amount. LoanCaseAuditThreshold has no branch,
                                    // so it sets only ParentId and the percentage.
                                    result.LoanCaseDTO.ParentId = loanCase.Id;
                                    result.LoanCaseDTO.MaximumAmountPercentage = kvp.Key.MaximumEligiblePercentage;
                                    switch ((AuxiliaryLoanCondition)kvp.Key.Condition)
                                    {
                                        case AuxiliaryLoanCondition.LoanCaseGrantedThreshold:
                                        case AuxiliaryLoanCondition.LoanCaseProcessingThreshold:
                                            result.LoanCaseDTO.LoanRegistrationMaximumAmount = Math.Round(Convert.ToDecimal(result.LoanCaseDTO.MaximumAmountPercentage * Convert.ToDouble(loanCase.ApprovedAmount - loanCase.TotalAttachedLoansBalance) / 100), 4);
                                            break;
                                        case AuxiliaryLoanCondition.LoanCaseAppraisedThreshold:
                                            result.LoanCaseDTO.LoanRegistrationMaximumAmount = Math.Round(Convert.ToDecimal(result.LoanCaseDTO.MaximumAmountPercentage * Convert.ToDouble(loanCase.AppraisedAmount - loanCase.TotalAttachedLoansBalance) / 100), 4);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No threshold condition found any loan case, so each threshold condition
                        // adds its own failure message. When at least one condition found a case,
                        // none of them adds a message.
                        foreach (var state in mutuallyExclusiveLoanCaseStates)
                        {
                            conditionsStringBuilder.AppendLine(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), state.ConditionDescription, String.Format("{0}", state.TargetLoanProductDescription).Trim()));
                        }
                    }
                }
                // Messages are newline-separated because they were appended with AppendLine, and a
                // single exception carries them all.
                if (conditionsStringBuilder.Length > 0)
                    throw new InvalidOperationException(conditionsStringBuilder.ToString());
            }

            result.LoanGuarantorDTOs = _loanGuarantorAppService.FindLoanGuarantorsByLoaneeCustomerId(customerId, true, serviceHeader, true);
            
            // All the customer's accounts are fetched once and used by two passes: the warnings
            // about loan accounts here, and the attached loans built at the end.
            var customerAccountPageCollection = _customerAccountAppService.FindCustomerAccountsByCustomerId(customerId, true, true, 0, serviceHeader);
            if (customerAccountPageCollection != null && customerAccountPageCollection.PageCollection != null && customerAccountPageCollection.PageCollection.Any())
            {
                result.CustomerAccountDTOs = customerAccountPageCollection.PageCollection;
                foreach (var customerAccountDTO in result.CustomerAccountDTOs)
                {
                    // Only loan accounts are checked. A warning is added when the outstanding
                    // principal is still at least the disbursed amount: disbursed 50,000 with a
                    // principal balance of -50,000 gives 50,000 >= 50,000. Amounts are formatted
                    // with the symbol-free currency format.
                    if (customerAccountDTO.CustomerAccountTypeProductCode == (int)CustomerAccountTypeProductCode.LoanProduct)
                    {
                        if (customerAccountDTO.LoanCaseDisbursedAmount.HasValue && customerAccountDTO.PrincipalBalance * -1 >= customerAccountDTO.LoanCaseDisbursedAmount.Value)
                        {
                            minimumsBuilder.Add(customerAccountDTO.CustomerAccountTypeTargetProductDescription + " of " + customerAccountDTO.LoanCaseDisbursedAmount.Value.ToString("C", _nfi) + " has not been repaid at least once.");
                        }
                        // Any classification other than Regular adds a warning naming the product
                        // and its classification description.
                        if (customerAccountDTO.LoanClassification.HasValue && customerAccountDTO.LoanClassification.Value != (short) LoanClassification.Regular)
                        {
                            minimumsBuilder.Add(customerAccountDTO.CustomerAccountTypeTargetProductDescription + " has been classified as " + customerAccountDTO.LoanClassificationDescription + ".");
                        }
                    }
                }
            }

            // A disbursement mode is chosen only for customers with a membership class. The first
            // savings product attached to the class in which the customer holds a non-closed
            // account wins. A class with no attached savings products falls back to the default
            // savings product, again only if the customer holds a non-closed account in it. The
            // mode linked to that product is used, otherwise the default mode. Without a
            // membership class, no disbursement mode is set here.
            if (customerDTO.MembershipClassId.HasValue)
            {
                SavingsProductDTO savingsProductDTO = null;
                var membershipClassAttachedProducts = _membershipClassAppService.FindAttachedProducts(customerDTO.MembershipClassId.Value, serviceHeader, true);
                if (membershipClassAttachedProducts != null && membershipClassAttachedProducts.SavingsProductCollection != null &&
                    membershipClassAttachedProducts.SavingsProductCollection.Any())
                {
                    foreach (var savingsProduct in membershipClassAttachedProducts.SavingsProductCollection)
                    {
                        var customerSavingsAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerDTO.Id, savingsProduct.Id, serviceHeader);
                        if (customerSavingsAccountDTOs != null && customerSavingsAccountDTOs.Any(x => x.Status != (int)CustomerAccountStatus.Closed))
                        {
                            savingsProductDTO = savingsProduct;
                            // The search stops at the first qualifying product, so the order of
                            // the class's savings products decides which one is used.
                            break;
                        }
                    }
                }
                else
                {
                    var defaultSavingsProduct = _savingsProductAppService.FindDefaultSavingsProduct(serviceHeader);
                    if (defaultSavingsProduct != null)
                    {
                        var customerSavingsAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerDTO.Id, defaultSavingsProduct.Id, serviceHeader);
                        if (customerSavingsAccountDTOs != null && customerSavingsAccountDTOs.Any(x => x.Status != (int)CustomerAccountStatus.Closed))
                        {
                            savingsProductDTO = defaultSavingsProduct;
                        }
                    }
                }
                if (savingsProductDTO != null)
                    result.LoanDisbursementModeDTO = _loanDisbursementModeAppService.FindLoanDisbursementModeWithSavingsProductId(savingsProductDTO.Id, serviceHeader);
                else
                    result.LoanDisbursementModeDTO = _loanDisbursementModeAppService.FindDefaultLoanDisbursementMode(serviceHeader);
            }

            // Bank accounts and credit scores are copied onto the result as returned, without
            // filtering.
            result.CustomerBankAccountDTOs = _customerAppService.FindBankAccountCollection(customerDTO.Id, serviceHeader);

            result.CreditScoreWrappers = _mobileLoanAppService.FindCreditScores(customerDTO.Id, serviceHeader);

            // Customer details are copied onto the loan case. The customer type and the retirement
            // age are cast to int on the way.
            result.LoanCaseDTO.CustomerId = customerDTO.Id;
            result.LoanCaseDTO.CustomerMembershipClassPrincipalInvestmentProductId = customerDTO.MembershipClassPrincipalInvestmentProductId;
            result.LoanCaseDTO.CustomerMembershipClassCustomerType = (int)customerDTO.MembershipClassCustomerType;
            result.LoanCaseDTO.CustomerIndividualBirthDate = customerDTO.IndividualBirthDate;
            result.LoanCaseDTO.CustomerNonIndividualDateEstablished = customerDTO.NonIndividualDateEstablished;
            result.LoanCaseDTO.CustomerIndividualRetirementAge = (int) customerDTO.IndividualRetirementAge;
            result.LoanCaseDTO.CustomerMembershipClassEnforceRetirementAge = customerDTO.MembershipClassEnforceRetirementAge;

            // Copies the product's registration, interest and take-home settings onto the loan
            // case, so later steps and the caller read them from one object.
            // LoanRegistrationMaximumAmount is not copied here, which keeps the value computed
            // from the auxiliary conditions above. The product id and section set here are what
            // the clearance tariff choice reads later.
            result.LoanCaseDTO.LoanProductId = loanProductDTO.Id;
            result.LoanCaseDTO.LoanProductDescription = loanProductDTO.Description;
            result.LoanCaseDTO.LoanProductRequireSecurityValidationOnRegistration = loanProductDTO.RequireSecurityValidationOnRegistration;
            result.LoanCaseDTO.LoanInterestAnnualPercentageRate = loanProductDTO.LoanInterestAnnualPercentageRate;
            result.LoanCaseDTO.LoanInterestOffsettingPercentageRate = loanProductDTO.LoanInterestOffsettingPercentageRate;
            result.LoanCaseDTO.LoanInterestChargeMode = (int) loanProductDTO.LoanInterestChargeMode;
            result.LoanCaseDTO.LoanInterestRecoveryMode = (int) loanProductDTO.LoanInterestRecoveryMode;
            result.LoanCaseDTO.LoanInterestCalculationMode = (int) loanProductDTO.LoanInterestCalculationMode;
            result.LoanCaseDTO.LoanInterestCapitalizePerLoanCaseParameters = loanProductDTO.LoanInterestCapitalizePerLoanCaseParameters;
            result.LoanCaseDTO.LoanInterestChargeForOffsetting = loanProductDTO.LoanInterestChargeForOffsetting;
            result.LoanCaseDTO.MaximumLoanRegistrationTermInMonths = loanProductDTO.LoanRegistrationTermInMonths;
            result.LoanCaseDTO.LoanRegistrationMinimumInvestments = loanProductDTO.LoanRegistrationMinimumInvestments;
            result.LoanCaseDTO.LoanRegistrationMinimumAmount = loanProductDTO.LoanRegistrationMinimumAmount;
            result.LoanCaseDTO.LoanRegistrationMinimumInterestAmount = loanProductDTO.LoanRegistrationMinimumInterestAmount;
            result.LoanCaseDTO.LoanRegistrationMinimumNetDisbursementAmount = loanProductDTO.LoanRegistrationMinimumNetDisbursementAmount;
            result.LoanCaseDTO.LoanRegistrationTermInMonths = loanProductDTO.LoanRegistrationTermInMonths;
            result.LoanCaseDTO.LoanRegistrationLoanProductSection = (int)loanProductDTO.LoanRegistrationLoanProductSection;
            result.LoanCaseDTO.LoanRegistrationConsecutiveIncome = loanProductDTO.LoanRegistrationConsecutiveIncome;
            result.LoanCaseDTO.LoanRegistrationMinimumGuarantors = loanProductDTO.LoanRegistrationMinimumGuarantors;
            result.LoanCaseDTO.LoanRegistrationMaximumGuarantees = loanProductDTO.LoanRegistrationMaximumGuarantees;
            result.LoanCaseDTO.LoanRegistrationRejectIfMemberHasBalance = loanProductDTO.LoanRegistrationRejectIfMemberHasBalance;
            result.LoanCaseDTO.LoanRegistrationSecurityRequired = loanProductDTO.LoanRegistrationSecurityRequired;
            result.LoanCaseDTO.LoanRegistrationAllowSelfGuarantee = loanProductDTO.LoanRegistrationAllowSelfGuarantee;
            result.LoanCaseDTO.LoanRegistrationLoanProductSection = (int)loanProductDTO.LoanRegistrationLoanProductSection;
            result.LoanCaseDTO.LoanRegistrationGracePeriod = loanProductDTO.LoanRegistrationGracePeriod;
            result.LoanCaseDTO.LoanRegistrationMinimumMembershipPeriod = loanProductDTO.LoanRegistrationMinimumMembershipPeriod;
            result.LoanCaseDTO.LoanRegistrationPaymentFrequencyPerYear = loanProductDTO.LoanRegistrationPaymentFrequencyPerYear;
            result.LoanCaseDTO.LoanRegistrationPayoutRecoveryMode = loanProductDTO.LoanRegistrationPayoutRecoveryMode;
            result.LoanCaseDTO.LoanRegistrationPayoutRecoveryPercentage = loanProductDTO.LoanRegistrationPayoutRecoveryPercentage;
            result.LoanCaseDTO.LoanRegistrationAggregateCheckOffRecoveryMode = (int) loanProductDTO.LoanRegistrationAggregateCheckOffRecoveryMode;
            result.LoanCaseDTO.LoanRegistrationChargeClearanceFee = loanProductDTO.LoanRegistrationChargeClearanceFee;
            result.LoanCaseDTO.LoanRegistrationMicrocredit = loanProductDTO.LoanRegistrationMicrocredit;
            result.LoanCaseDTO.LoanRegistrationStandingOrderTrigger = loanProductDTO.LoanRegistrationStandingOrderTrigger;
            result.LoanCaseDTO.LoanRegistrationChargeArrearsFee = loanProductDTO.LoanRegistrationChargeArrearsFee;
            result.LoanCaseDTO.LoanRegistrationEnforceSystemAppraisalRecommendation = loanProductDTO.LoanRegistrationEnforceSystemAppraisalRecommendation;
            result.LoanCaseDTO.LoanRegistrationBypassAudit = loanProductDTO.LoanRegistrationBypassAudit;
            result.LoanCaseDTO.LoanRegistrationMaximumSelfGuaranteeEligiblePercentage = loanProductDTO.LoanRegistrationMaximumSelfGuaranteeEligiblePercentage;
            result.LoanCaseDTO.LoanRegistrationGuarantorSecurityMode = (int) loanProductDTO.LoanRegistrationGuarantorSecurityMode;
            result.LoanCaseDTO.LoanRegistrationLoanProductCategory = loanProductDTO.LoanRegistrationLoanProductCategory;
            result.LoanCaseDTO.LoanRegistrationRoundingType = loanProductDTO.LoanRegistrationRoundingType;
            result.LoanCaseDTO.LoanRegistrationDisburseMicroLoanLessDeductions = loanProductDTO.LoanRegistrationDisburseMicroLoanLessDeductions;
            result.LoanCaseDTO.LoanRegistrationExcludeOutstandingLoansOnMaximumEntitlement = loanProductDTO.LoanRegistrationExcludeOutstandingLoansOnMaximumEntitlement;
            result.LoanCaseDTO.LoanRegistrationConsiderInvestmentsBalanceForIncomeBasedLoanAppraisal = loanProductDTO.LoanRegistrationConsiderInvestmentsBalanceForIncomeBasedLoanAppraisal;
            result.LoanCaseDTO.LoanRegistrationThrottleScheduledArrearsRecovery = loanProductDTO.LoanRegistrationThrottleScheduledArrearsRecovery;
            result.LoanCaseDTO.LoanRegistrationCreateStandingOrderOnLoanAudit = loanProductDTO.LoanRegistrationCreateStandingOrderOnLoanAudit;
            result.LoanCaseDTO.LoanRegistrationIncomeAssessmentMode = (int) loanProductDTO.LoanRegistrationIncomeAssessmentMode;
            result.LoanCaseDTO.LoanRegistrationLoaneeMustBorrowScoredLoanLimit = loanProductDTO.LoanRegistrationLoaneeMustBorrowScoredLoanLimit;
            result.LoanCaseDTO.LoanRegistrationAllowDiscretionaryTopup = loanProductDTO.LoanRegistrationAllowDiscretionaryTopup;
            result.LoanCaseDTO.LoanRegistrationEnforceConsecutiveIncomeValidation = loanProductDTO.LoanRegistrationEnforceConsecutiveIncomeValidation;
            result.LoanCaseDTO.LoanRegistrationEvaluateStandingOrderHistoryForArrearagesRecovery = loanProductDTO.LoanRegistrationEvaluateStandingOrderHistoryForArrearagesRecovery;
            result.LoanCaseDTO.LoanRegistrationPermitPartialOffsetting = loanProductDTO.LoanRegistrationPermitPartialOffsetting;
            result.LoanCaseDTO.LoanRegistrationDisregardDepositsBalanceForInvestmentBasedLoanAppraisal = loanProductDTO.LoanRegistrationDisregardDepositsBalanceForInvestmentBasedLoanAppraisal;
            result.LoanCaseDTO.LoanRegistrationChargeDeductiblesFee = loanProductDTO.LoanRegistrationChargeDeductiblesFee;
            result.LoanCaseDTO.LoanRegistrationRebasePaymentDueDate = loanProductDTO.LoanRegistrationRebasePaymentDueDate;
            result.LoanCaseDTO.LoanRegistrationTopupLoanAppraisalDeposits = loanProductDTO.LoanRegistrationTopupLoanAppraisalDeposits;
            result.LoanCaseDTO.LoanRegistrationApplyPrincipalLoanClearanceFees = loanProductDTO.LoanRegistrationApplyPrincipalLoanClearanceFees;
            result.LoanCaseDTO.TakeHomeType = loanProductDTO.TakeHomeType;
            result.LoanCaseDTO.TakeHomeFixedAmount = loanProductDTO.TakeHomeFixedAmount;
            result.LoanCaseDTO.TakeHomePercentage = loanProductDTO.TakeHomePercentage;

            // The customer is passed as both loanee and guarantor. The returned total shares
            // become the investments balance that the Foods minimum check compares later, so this
            // call must run before that check. With a null evaluation, those three fields keep
            // their initial values.
            var loanGuarantorEvaluationDTO = _loanGuarantorAppService.EvaluateLoanGuarantorCommitments(customerId, loanProductId, customerId, serviceHeader);
            if (loanGuarantorEvaluationDTO != null)
            {
                result.LoanCaseDTO.LoanProductInvestmentsBalance = loanGuarantorEvaluationDTO.TotalShares;
                result.LoanCaseDTO.LoanRegistrationInvestmentsMultiplier = loanGuarantorEvaluationDTO.LoaneeAppraisalFactor;
                result.LoanCaseDTO.TotalLoansBalanceDivisor = loanGuarantorEvaluationDTO.LoaneeOustandingBalancesDivisor;
            }
            // Standing orders that benefit this customer, with locked ones removed. When none
            // exist, the property keeps whatever the new result held.
            var standingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerId(customerId, serviceHeader, false);
            if (standingOrders != null && standingOrders.Any())
                result.StandingOrderDTOs = new System.Collections.Generic.List<StandingOrderDTO>(standingOrders.Where(x => !x.IsLocked));

            // Reached with an empty list only when the sanity checks did not run or found nothing.
            // The in-process cases are then fetched again and listed newest first by created date.
            if (!result.LoanCaseDTOs.Any())
            {
                var loanCases = _loanCaseAppService.FindLoanCasesByCustomerIdInProcess(customerId, serviceHeader);
                if (loanCases != null && loanCases.Any())
                    result.LoanCaseDTOs = new System.Collections.Generic.List<LoanCaseDTO>(
                        loanCases.OrderByDescending(x => x.CreatedDate));
            }

            // Each unlocked income adjustment becomes an appraisal factor that reuses the
            // adjustment's Id as its own Id and as IncomeAdjustmentId. The factor takes its type
            // and description from the adjustment and carries no amount; locked adjustments are
            // skipped.
            var incomeAdjustments = _incomeAdjustmentAppService.FindIncomeAdjustments(serviceHeader);
            if (incomeAdjustments != null && incomeAdjustments.Any())
            {
                foreach (var incomeAdjustmentDTO in incomeAdjustments)
                {
                    if (incomeAdjustmentDTO.IsLocked)
                        continue;
                    var appraisalFactor = new LoanAppraisalFactorDTO()
                    {
                        Id = incomeAdjustmentDTO.Id,
                        LoanCaseId = result.LoanCaseDTO.Id,
                        IncomeAdjustmentId = incomeAdjustmentDTO.Id,
                        Type = incomeAdjustmentDTO.Type,
                        Description = incomeAdjustmentDTO.Description
                    };
                    result.LoanAppraisalFactorDTOs.Add(appraisalFactor);
                }
            }

            // The appraisal products of the requested loan product drive three scans, over the
            // customer's loan, investment and savings accounts. Each scan turns at most one
            // standing order per account into a MonthlyCharge factor, because an account that
            // already has a factor is skipped. Only unlocked standing orders with the Immediate
            // trigger, whose benefactor is the account's own customer, count.
            var loanProductAppraisalProducts = _loanProductAppService.FindAppraisalProducts(loanProductId, serviceHeader);
            if (loanProductAppraisalProducts != null)
            {
                if (loanProductAppraisalProducts.EligibleIncomeDeductionLoanProductCollection != null && loanProductAppraisalProducts.EligibleIncomeDeductionLoanProductCollection.Any())
                {
                    foreach (var loanProduct in loanProductAppraisalProducts.EligibleIncomeDeductionLoanProductCollection)
                    {
                        var eligibileIncomeDeductionLoanAccounts = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, loanProduct.Id, serviceHeader);
                        if (eligibileIncomeDeductionLoanAccounts != null && eligibileIncomeDeductionLoanAccounts.Any())
                        {
                            _customerAccountAppService.FetchCustomerAccountBalances(eligibileIncomeDeductionLoanAccounts, serviceHeader);
                            foreach (var loanAccount in eligibileIncomeDeductionLoanAccounts)
                            {
                                // Leaves out the requested product's own accounts. It also leaves
                                // out accounts with nothing owed: negating the book balance and
                                // testing <= 0 skips zero and credit balances.
                                if (loanAccount.CustomerAccountTypeTargetProductId == loanProductId)
                                    continue;
                                if ((loanAccount.BookBalance * -1) <= 0)
                                    continue;
                                var eligibileIncomeDeductionLoanStandingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(loanAccount.Id, serviceHeader);
                                if (eligibileIncomeDeductionLoanStandingOrders != null && eligibileIncomeDeductionLoanStandingOrders.Any())
                                {
                                    // Product descriptions are filled in on the orders before the
                                    // loop reads BeneficiaryProductDescription, which becomes the
                                    // factor's description.
                                    _customerAccountAppService.FetchCustomerAccountsProductDescription(eligibileIncomeDeductionLoanStandingOrders, serviceHeader, true);
                                    foreach (var standingOrder in eligibileIncomeDeductionLoanStandingOrders)
                                    {
                                        if (standingOrder.IsLocked)
                                            continue;
                                        if (standingOrder.Trigger != (int)StandingOrderTrigger.Immediate)
                                            continue;
                                        // Once an account has a factor, later orders for the same
                                        // account are ignored, so the first qualifying order in
                                        // the returned order wins.
                                        if (result.LoanAppraisalFactorDTOs.Any(x => x.CustomerAccountId == loanAccount.Id))
                                            continue;
                                        if (standingOrder.BenefactorCustomerAccountCustomerId == loanAccount.CustomerId)
                                        {
                                            // For loans, the monthly charge is the order's
                                            // principal plus its interest: 4,000 + 600 gives
                                            // 4,600. Each factor gets a fresh Id.
                                            var appraisalFactor = new LoanAppraisalFactorDTO()
                                            {
                                                Id = Guid.NewGuid(),
                                                LoanCaseId = result.LoanCaseDTO.Id,
                                                CustomerAccountId = loanAccount.Id,
                                                Description = standingOrder.BeneficiaryProductDescription,
                                                Type = (int) LoanAppraisalFactorType.MonthlyCharge,
                                                Amount = standingOrder.Principal + standingOrder.Interest
                                            };
                                            result.LoanAppraisalFactorDTOs.Add(appraisalFactor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Investment accounts are not filtered on balance. Their standing orders must also
                // have the Fixed charge type, because the factor amount is the order's fixed
                // charge amount.
                if (loanProductAppraisalProducts.EligibleIncomeDeductionInvestmentProductCollection != null && loanProductAppraisalProducts.EligibleIncomeDeductionInvestmentProductCollection.Any())
                {
                    foreach (var investmentProduct in loanProductAppraisalProducts.EligibleIncomeDeductionInvestmentProductCollection)
                    {
                        var eligibileIncomeDeductionInvestmentAccounts = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, investmentProduct.Id, serviceHeader);
                        if (eligibileIncomeDeductionInvestmentAccounts != null && eligibileIncomeDeductionInvestmentAccounts.Any())
                        {
                            _customerAccountAppService.FetchCustomerAccountBalances(eligibileIncomeDeductionInvestmentAccounts, serviceHeader);
                            foreach (var investmentAccount in eligibileIncomeDeductionInvestmentAccounts)
                            {
                                var eligibileIncomeDeductionInvestmentStandingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(investmentAccount.Id, serviceHeader);
                                if (eligibileIncomeDeductionInvestmentStandingOrders != null && eligibileIncomeDeductionInvestmentStandingOrders.Any())
                                {
                                    _customerAccountAppService.FetchCustomerAccountsProductDescription(eligibileIncomeDeductionInvestmentStandingOrders, serviceHeader, true);
                                    foreach (var standingOrder in eligibileIncomeDeductionInvestmentStandingOrders)
                                    {
                                        if (standingOrder.IsLocked)
                                            continue;
                                        if (standingOrder.Trigger != (int)StandingOrderTrigger.Immediate)
                                            continue;
                                        if (standingOrder.ChargeType != (int) StandingOrderChargeType.Fixed)
                                            continue;
                                        if (result.LoanAppraisalFactorDTOs.Any(x => x.CustomerAccountId == investmentAccount.Id))
                                            continue;
                                        if (standingOrder.BenefactorCustomerAccountCustomerId == investmentAccount.CustomerId)
                                        {
                                            // The amount is ChargeFixedAmount, so a fixed monthly
                                            // contribution of 1,500 appears as a 1,500 charge.
                                            var appraisalFactor = new LoanAppraisalFactorDTO()
                                            {
                                                Id = Guid.NewGuid(),
                                                LoanCaseId = result.LoanCaseDTO.Id,
                                                CustomerAccountId = investmentAccount.Id,
                                                Description = standingOrder.BeneficiaryProductDescription,
                                                Type = (int) LoanAppraisalFactorType.MonthlyCharge,
                                                Amount = standingOrder.ChargeFixedAmount
                                            };
                                            result.LoanAppraisalFactorDTOs.Add(appraisalFactor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (loanProductAppraisalProducts.EligibleIncomeDeductionSavingsProductCollection != null && loanProductAppraisalProducts.EligibleIncomeDeductionSavingsProductCollection.Any())
                {
                    // Same rules as the investment scan, applied to the savings products: unlocked
                    // orders only, with the Immediate trigger, a Fixed charge, one factor per
                    // account, and the account holder as benefactor.
                    foreach (var savingsProduct in loanProductAppraisalProducts.EligibleIncomeDeductionSavingsProductCollection)
                    {
                        var eligibileIncomeDeductionSavingsAccounts = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, savingsProduct.Id, serviceHeader);
                        if (eligibileIncomeDeductionSavingsAccounts != null && eligibileIncomeDeductionSavingsAccounts.Any())
                        {
                            _customerAccountAppService.FetchCustomerAccountBalances(eligibileIncomeDeductionSavingsAccounts, serviceHeader);
                            foreach (var savingsAccount in eligibileIncomeDeductionSavingsAccounts)
                            {
                                var eligibileIncomeDeductionSavingsStandingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(savingsAccount.Id, serviceHeader);
                                if (eligibileIncomeDeductionSavingsStandingOrders != null && eligibileIncomeDeductionSavingsStandingOrders.Any())
                                {
                                    _customerAccountAppService.FetchCustomerAccountsProductDescription(eligibileIncomeDeductionSavingsStandingOrders, serviceHeader, true);
                                    foreach (var standingOrder in eligibileIncomeDeductionSavingsStandingOrders)
                                    {
                                        if (standingOrder.IsLocked)
                                            continue;
                                        if (standingOrder.Trigger != (int)StandingOrderTrigger.Immediate)
                                            continue;
                                        if (standingOrder.ChargeType != (int)StandingOrderChargeType.Fixed)
                                            continue;
                                        if (result.LoanAppraisalFactorDTOs.Any(x => x.CustomerAccountId == savingsAccount.Id))
                                            continue;
                                        if (standingOrder.BenefactorCustomerAccountCustomerId == savingsAccount.CustomerId)
                                        {
                                            var appraisalFactor = new LoanAppraisalFactorDTO()
                                            {
                                                Id = Guid.NewGuid(),
                                                LoanCaseId = result.LoanCaseDTO.Id,
                                                CustomerAccountId = savingsAccount.Id,
                                                Description = standingOrder.BeneficiaryProductDescription,
                                                Type = (int)LoanAppraisalFactorType.MonthlyCharge,
                                                Amount = standingOrder.ChargeFixedAmount
                                            };
                                            result.LoanAppraisalFactorDTOs.Add(appraisalFactor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Income depends on the product's assessment mode. Modes other than the two handled
            // here leave the income and the income count unset. The income count set here is what
            // the consecutive-income minimum reads later.
            switch ((LoaneeIncomeAssessmentMode)loanProductDTO.LoanRegistrationIncomeAssessmentMode)
            {
                case LoaneeIncomeAssessmentMode.CreditBatch:

                    // Credit batch mode takes the single newest entry by created date and counts
                    // it only if its batch is Active; otherwise summing an empty sequence gives
                    // zero. The income count is the number of Settled entries, whatever their
                    // batch status. With an older and a newer entry, only the newer one's
                    // TotalValue can become the latest income.
                    result.CreditBatchEntryDTOs = _creditBatchAppService.FindLoanAppraisalCreditBatchEntriesByCustomerId(customerId, loanProductId, serviceHeader);
                    _customerAccountAppService.FetchCustomerAccountsProductDescription(result.CreditBatchEntryDTOs, serviceHeader, true);
                    if (result.CreditBatchEntryDTOs != null && result.CreditBatchEntryDTOs.Any())
                    {
                        result.LoanCaseDTO.LoanProductLatestIncome = result.CreditBatchEntryDTOs.OrderBy(x => x.CreatedDate).TakeLast(1).Where(x => x.CreditBatchStatus == CreditBatchStatus.Active).Sum(y => y.TotalValue);
                        result.LoanCaseDTO.TotalNumberOfIncomes = result.CreditBatchEntryDTOs.Where(x => x.Status == EntryStatus.Settled).Count();
                        result.NetIncome = result.LoanCaseDTO.LoanProductLatestIncome;
                    }
                    // Administrative customers are assessed on pay slips. When any pay slip
                    // exists, the newest one's net pay replaces the credit batch figure, but only
                    // if its salary period is Closed, otherwise it is zero. The count becomes the
                    // number of Closed periods, and the credit batch entries stay on the result.
                    result.IsAdministrativeCustomer = _customerAppService.CustomerIsAdministrative(customerId, serviceHeader);
                    if (result.IsAdministrativeCustomer)
                    {
                        result.PaySlipDTOs = _paySlipAppService.FindLoanAppraisalPaySlipsByCustomerId(customerId, loanProductId, serviceHeader);
                        if (result.PaySlipDTOs != null && result.PaySlipDTOs.Any())
                        {
                            result.LoanCaseDTO.LoanProductLatestIncome = result.PaySlipDTOs.OrderBy(x => x.CreatedDate).TakeLast(1).Where(x => x.SalaryPeriodStatus == SalaryPeriodStatus.Closed).Sum(y => y.NetPay);
                            result.LoanCaseDTO.TotalNumberOfIncomes = result.PaySlipDTOs.Where(x => x.SalaryPeriodStatus == SalaryPeriodStatus.Closed).Count();
                            result.NetIncome = result.LoanCaseDTO.LoanProductLatestIncome;
                        }
                    }
                    break;
                case LoaneeIncomeAssessmentMode.PredefinedCrossFoot:
                    // Cross-foot mode takes the average income and the consecutive count computed
                    // by the SQL command service; a null assessment leaves both unset.
                    var loaneeIncomeAssessment = _sqlCommandAppService.EvaluateLoaneeIncome(customerId, loanProductId, serviceHeader);
                    if (loaneeIncomeAssessment != null)
                    {
                        result.LoanCaseDTO.LoanProductLatestIncome = loaneeIncomeAssessment.Average;
                        result.LoanCaseDTO.TotalNumberOfIncomes = loaneeIncomeAssessment.ConsecutiveCount;
                        result.NetIncome = result.LoanCaseDTO.LoanProductLatestIncome;
                    }
                    break;
            }

            // Soft minimums are checked only when the product asks for them and the membership
            // class type is Individual. They never throw: each shortfall adds a warning line. The
            // list, including the account warnings gathered earlier, becomes Information only if
            // it has any line.
            if (loanProductDTO.ValidateMinimumsOnLoanRegistration && customerDTO.MembershipClassCustomerType == (int)CustomerType.Individual)
            {
                if (((int)loanProductDTO.LoanRegistrationLoanProductSection).In((int)LoanProductSection.Foods))
                {
                    // Foods products require the investments balance from the guarantor evaluation
                    // to reach the product minimum. A balance of 8,000 against a minimum of 10,000
                    // adds "Deposits are less than 10,000.00."
                    if (result.LoanCaseDTO.LoanProductInvestmentsBalance < loanProductDTO.LoanRegistrationMinimumInvestments)
                    {
                        minimumsBuilder.Add(string.Format("Deposits are less than {0}.", string.Format(_nfi, "{0:C}", loanProductDTO.LoanRegistrationMinimumInvestments)));
                    }
                }

                if (!loanProductDTO.LoanRegistrationMicrocredit)
                {
                    // Skipped for microcredit products. Otherwise, when the check is enforced,
                    // fewer incomes than the product requires adds a warning; for example, 2
                    // incomes against a minimum of 3.
                    if (loanProductDTO.LoanRegistrationEnforceConsecutiveIncomeValidation && result.LoanCaseDTO.TotalNumberOfIncomes < loanProductDTO.LoanRegistrationConsecutiveIncome)
                    {
                        minimumsBuilder.Add(string.Format("The number of consecutive incomes '{0}' falls short of the minimum '{1}' required.", result.LoanCaseDTO.TotalNumberOfIncomes, loanProductDTO.LoanRegistrationConsecutiveIncome));
                    }
                }

                // Nominee percentages across the next of kin must add up to exactly 100. Nominees
                // at 60 and 30 give 90 and the warning "Next of kin details not updated - 90%."
                // With no next of kin, the total is 0.
                double nextOfKinAllocatedPercentage = 0;
                var nextOfKinCollection = _customerAppService.FindNextOfKinCollection(customerId, serviceHeader);
                if (nextOfKinCollection != null && nextOfKinCollection.Any())
                    nextOfKinAllocatedPercentage = nextOfKinCollection.Where(x => x.IsNominee).Sum(x => x.NominatedPercentage);
                if (nextOfKinAllocatedPercentage != 100.00)
                {
                    minimumsBuilder.Add(string.Format("Next of kin details not updated - {0}%.", nextOfKinAllocatedPercentage));
                }
                // A passport image id that is present and not Guid.Empty is resolved through the
                // media service, and a warning is added if no media comes back. Otherwise the
                // invalid-identifier warning is added without any lookup.
                if (customerDTO.PassportImageId.HasValue && customerDTO.PassportImageId.Value != Guid.Empty)
                {
                    var passportImageMedia = _mediaAppService.GetMedia(customerDTO.PassportImageId.Value, serviceHeader);
                    if (passportImageMedia == null)
                    {
                        minimumsBuilder.Add("Passport specimen image not captured.");
                    }
                }
                else
                    minimumsBuilder.Add("Passport specimen image identifier invalid.");

                // Signature images follow the same rule as passport images: a missing media record
                // and an unusable id each give their own warning.
                if (customerDTO.SignatureImageId.HasValue && customerDTO.SignatureImageId.Value != Guid.Empty)
                {
                    var signatureImageMedia = _mediaAppService.GetMedia(customerDTO.SignatureImageId.Value, serviceHeader);
                    if (signatureImageMedia == null)
                    {
                        minimumsBuilder.Add("Signature specimen image not captured.");
                    }
                }
                else
                    minimumsBuilder.Add("Signature specimen image identifier invalid.");

                if (minimumsBuilder.Any())
                    result.Information = minimumsBuilder;
            }

            // Builds the attached loans: every loan account of the customer with an owed book
            // balance, added once per account. Clearance charges and repayment standing order
            // details are filled in. The requested product's own accounts are included and start
            // out selected.
            if (customerAccountPageCollection != null && customerAccountPageCollection.PageCollection != null && customerAccountPageCollection.PageCollection.Any())
            {
                foreach (var customerAccount in customerAccountPageCollection.PageCollection)
                {
                    if (customerAccount.CustomerAccountTypeProductCode != (int)CustomerAccountTypeProductCode.LoanProduct)
                        continue;

                    if ((customerAccount.BookBalance * -1) <= 0)
                        continue;

                    if (result.AttachedLoanDTOs.Any(x => x.CustomerAccountId == customerAccount.Id))
                        continue;

                    // Clearance charges apply only when the account's product charges a clearance
                    // fee. Each balance part counts only when owed and is turned positive, then
                    // the parts are summed: principal -30,000, interest -1,200 and carry forwards
                    // 0 give 31,200. The principal part, 30,000, is also passed separately.
                    if (customerAccount.CustomerAccountTypeTargetProductChargeClearanceFee)
                    {
                        decimal actualPrincipalBalance = 0;
                        if ((customerAccount.PrincipalBalance*-1) > 0)
                            actualPrincipalBalance = Math.Max(customerAccount.PrincipalBalance*-1, 0);
                        decimal actualInterestBalance = 0;
                        if ((customerAccount.InterestBalance*-1) > 0)
                            actualInterestBalance = Math.Max(customerAccount.InterestBalance*-1, 0);
                        decimal actualCarryForwardsBalance = 0;
                        if ((customerAccount.CarryForwardsBalance*-1) > 0)
                            actualCarryForwardsBalance = Math.Max(customerAccount.CarryForwardsBalance*-1, 0);
                        decimal totalValue = actualPrincipalBalance + actualInterestBalance + actualCarryForwardsBalance;
                        // Tariffs come from the requested product when the account's product
                        // applies principal loan clearance fees and the requested section, copied
                        // earlier, is Credit; otherwise they come from the account's own product.
                        // The charge is the sum of all returned tariff amounts; when no tariffs
                        // come back, nothing is assigned.
                        var clearanceTariffs = _commissionAppService.ComputeTariffsByLoanProduct((customerAccount.CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees && ((int)result.LoanCaseDTO.LoanRegistrationLoanProductSection).In((int)LoanProductSection.Credit)) ? result.LoanCaseDTO.LoanProductId : customerAccount.CustomerAccountTypeTargetProductId, TariffActivity.LoanClearanceFees, totalValue, actualPrincipalBalance, result.LoanCaseDTO.ApprovedAmount, customerAccount, serviceHeader, true);
                        if (clearanceTariffs != null && clearanceTariffs.Any())
                            customerAccount.ClearanceCharges = clearanceTariffs.Sum(x => x.Amount);
                    }
                    // The first unlocked standing order in which the same customer is both
                    // benefactor and beneficiary supplies the repayment details copied onto the
                    // account. Later orders are ignored.
                    var loanStandingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(customerAccount.Id, serviceHeader);
                    if (loanStandingOrders != null && loanStandingOrders.Any())
                    {
                        foreach (var standingOrder in loanStandingOrders)
                        {
                            if (standingOrder.IsLocked)
                                continue;
                            if (standingOrder.BenefactorCustomerAccountCustomerId != standingOrder.BeneficiaryCustomerAccountCustomerId)
                                continue;
                            customerAccount.StandingOrderId = standingOrder.Id;
                            customerAccount.StandingOrderTrigger = standingOrder.Trigger;
                            customerAccount.StandingOrderDurationStartDate = standingOrder.DurationStartDate;
                            customerAccount.StandingOrderDurationEndDate = standingOrder.DurationEndDate;
                            customerAccount.StandingOrderPrincipal = standingOrder.Principal;
                            customerAccount.StandingOrderInterest = standingOrder.Interest;
                            break;
                        }
                    }

                    // Snapshot of the account and its product for the loan case. The LoanCase
                    // fields come from the result's loan case, which carries the requested
                    // product's settings copied earlier. IsSelected starts true only for accounts
                    // of the requested product.
                    var attachedLoanDTO = new AttachedLoanDTO
                    {
                        Id = Guid.NewGuid(),
                        LoanCaseId = result.LoanCaseDTO.Id,
                        LoanCaseDocumentReferenceNumber = result.LoanCaseDTO.DocumentReferenceNumber,
                        LoanCaseLoanProductId = result.LoanCaseDTO.LoanProductId,
                        LoanCaseLoanRegistrationAllowDiscretionaryTopup = result.LoanCaseDTO.LoanRegistrationAllowDiscretionaryTopup,
                        LoanCaseLoanRegistrationPermitPartialOffsetting = result.LoanCaseDTO.LoanRegistrationPermitPartialOffsetting,
                        CustomerAccountBranchId = customerAccount.BranchId,
                        CustomerAccountCustomerId = customerAccount.CustomerId,
                        CustomerAccountCustomerSerialNumber = customerAccount.CustomerSerialNumber,
                        CustomerAccountCustomerAccountTypeProductCode = customerAccount.CustomerAccountTypeProductCode,
                        CustomerAccountCustomerAccountTypeTargetProductId = customerAccount.CustomerAccountTypeTargetProductId,
                        CustomerAccountCustomerAccountTypeTargetProductCode = customerAccount.CustomerAccountTypeTargetProductCode,
                        CustomerAccountTypeTargetProductDescription = customerAccount.CustomerAccountTypeTargetProductDescription,
                        CustomerAccountTypeTargetProductProductSection = customerAccount.CustomerAccountTypeTargetProductSection,
                        CustomerAccountTypeTargetProductIsMicrocredit = customerAccount.CustomerAccountTypeTargetProductIsMicrocredit,
                        CustomerAccountTypeTargetProductChargeClearanceFee = customerAccount.CustomerAccountTypeTargetProductChargeClearanceFee,
                        CustomerAccountTypeTargetProductLoanRegistrationRoundingType = customerAccount.CustomerAccountTypeTargetProductRoundingType,
                        CustomerAccountTypeTargetProductLoanRegistrationPaymentFrequencyPerYear = customerAccount.CustomerAccountTypeTargetProductLoanRegistrationPaymentFrequencyPerYear,
                        CustomerAccountTypeTargetProductLoanInterestOffsettingPercentageRate = customerAccount.CustomerAccountTypeTargetProductLoanInterestOffsettingPercentageRate,
                        CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting = customerAccount.CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting,
                        CustomerAccountTypeTargetProductIsDefaultersProduct = customerAccount.CustomerAccountTypeTargetProductIsDefaultersProduct,
                        CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees = customerAccount.CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees,

                        CustomerAccountId = customerAccount.Id,
                        PrincipalBalance = customerAccount.PrincipalBalance,
                        InterestBalance = customerAccount.InterestBalance,
                        PenaltyBalance = customerAccount.PenaltyBalance,
                        CarryForwardsBalance = customerAccount.CarryForwardsBalance,
                        ClearanceCharges = customerAccount.ClearanceCharges,
                        CustomerAccountLoanCaseDisbursedDate = customerAccount.LoanCaseDisbursedDate,
                        LoanDefaultAmount = customerAccount.LoanDefaultAmount,
                        LoanDefaultTimeline = customerAccount.LoanDefaultTimeline,
                        LoanClassification = customerAccount.LoanClassification,
                        StandingOrderDurationStartDate = customerAccount.StandingOrderDurationStartDate,
                        StandingOrderDurationEndDate = customerAccount.StandingOrderDurationEndDate,
                        StandingOrderPrincipal = customerAccount.StandingOrderPrincipal,
                        StandingOrderInterest = customerAccount.StandingOrderInterest,
                        IsSelected = customerAccount.CustomerAccountTypeTargetProductId == result.LoanCaseDTO.LoanProductId
                    };

                    if (result.AttachedLoanDTOs.Any(x => x.CustomerAccountId == customerAccount.Id))
                        continue;
                    result.AttachedLoanDTOs.Add(attachedLoanDTO);
                }
                // Set only
                if (loanProductAppraisalProducts != null && loanProductAppraisalProducts.LoanProductCollection != null)
                {
                    // For each appraisal product, the first attached loan whose target product
                    // matches is marked selected. Selection is only ever switched on here, so
                    // accounts already selected stay selected.
                    foreach (var loanProduct in loanProductAppraisalProducts.LoanProductCollection)
                    {
                        var targetItem = result.AttachedLoanDTOs.FirstOrDefault(x => x.CustomerAccountCustomerAccountTypeTargetProductId == loanProduct.Id);
                        if (targetItem != null)
                        {
                            targetItem.IsSelected = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Recomputes the appraisal factors and attached loans without any eligibility checks. A
        /// missing product returns the unfilled result; the customer record itself is never looked
        /// up. The product id and section are copied first, because the clearance tariff choice
        /// reads them from the loan case.
        /// </summary>
        public LoanProcessDTO FindLoanProcessPreRequisitesLoanAppraisalFactors(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader)
        {
            var result = new LoanProcessDTO();

            var incomeAdjustments = _incomeAdjustmentAppService.FindIncomeAdjustments(serviceHeader);
            var loanProductDTO = _loanProductAppService.FindLoanProduct(loanProductId, serviceHeader);
            if (loanProductDTO == null) return result;
            result.LoanCaseDTO.LoanProductId = loanProductDTO.Id;
            result.LoanCaseDTO.LoanRegistrationLoanProductSection = (int)loanProductDTO.LoanRegistrationLoanProductSection;
            // Unlocked income adjustments become factors that share the adjustment's Id, exactly
            // as in the eligibility pass; locked ones are skipped.
            if (incomeAdjustments != null && incomeAdjustments.Any())
            {
                foreach (var incomeAdjustmentDTO in incomeAdjustments)
                {
                    if (incomeAdjustmentDTO.IsLocked)
                        continue;
                    var appraisalFactor = new LoanAppraisalFactorDTO()
                    {
                        Id = incomeAdjustmentDTO.Id,
                        LoanCaseId = result.LoanCaseDTO.Id,
                        IncomeAdjustmentId = incomeAdjustmentDTO.Id,
                        Type = incomeAdjustmentDTO.Type,
                        Description = incomeAdjustmentDTO.Description
                    };
                    result.LoanAppraisalFactorDTOs.Add(appraisalFactor);
                }
            }

            // The appraisal products drive the same three standing-order scans as the eligibility
            // pass. Loans use principal plus interest, while investments and savings need a Fixed
            // charge and use the fixed amount. Each account yields at most one factor.
            var loanProductAppraisalProducts = _loanProductAppService.FindAppraisalProducts(loanProductId, serviceHeader);
            if (loanProductAppraisalProducts != null)
            {
                if (loanProductAppraisalProducts.EligibleIncomeDeductionLoanProductCollection != null && loanProductAppraisalProducts.EligibleIncomeDeductionLoanProductCollection.Any())
                {
                    foreach (var loanProduct in loanProductAppraisalProducts.EligibleIncomeDeductionLoanProductCollection)
                    {
                        var eligibileIncomeDeductionLoanAccounts = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, loanProduct.Id, serviceHeader);
                        if (eligibileIncomeDeductionLoanAccounts != null && eligibileIncomeDeductionLoanAccounts.Any())
                        {
                            _customerAccountAppService.FetchCustomerAccountBalances(eligibileIncomeDeductionLoanAccounts, serviceHeader);
                            foreach (var loanAccount in eligibileIncomeDeductionLoanAccounts)
                            {
                                // Skips the requested product's own loan accounts and any loan
                                // account whose book balance is zero or in credit.
                                if (loanAccount.CustomerAccountTypeTargetProductId == loanProductId)
                                    continue;
                                if ((loanAccount.BookBalance * -1) <= 0)
                                    continue;
                                var eligibileIncomeDeductionLoanStandingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(loanAccount.Id, serviceHeader);
                                if (eligibileIncomeDeductionLoanStandingOrders != null && eligibileIncomeDeductionLoanStandingOrders.Any())
                                {
                                    _customerAccountAppService.FetchCustomerAccountsProductDescription(eligibileIncomeDeductionLoanStandingOrders, serviceHeader, true);
                                    foreach (var standingOrder in eligibileIncomeDeductionLoanStandingOrders)
                                    {
                                        if (standingOrder.IsLocked)
                                            continue;
                                        if (standingOrder.Trigger != (int)StandingOrderTrigger.Immediate)
                                            continue;
                                        if (result.LoanAppraisalFactorDTOs.Any(x => x.CustomerAccountId == loanAccount.Id))
                                            continue;
                                        // Only orders funded by the account holder count; orders
                                        // in which another customer is the benefactor are ignored.
                                        if (standingOrder.BenefactorCustomerAccountCustomerId == loanAccount.CustomerId)
                                        {
                                            var appraisalFactor = new LoanAppraisalFactorDTO()
                                            {
                                                Id = Guid.NewGuid(),
                                                LoanCaseId = result.LoanCaseDTO.Id,
                                                CustomerAccountId = loanAccount.Id,
                                                Description = standingOrder.BeneficiaryProductDescription,
                                                Type = (int) LoanAppraisalFactorType.MonthlyCharge,
                                                Amount = standingOrder.Principal + standingOrder.Interest
                                            };
                                            result.LoanAppraisalFactorDTOs.Add(appraisalFactor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (loanProductAppraisalProducts.EligibleIncomeDeductionInvestmentProductCollection != null && loanProductAppraisalProducts.EligibleIncomeDeductionInvestmentProductCollection.Any())
                {
                    foreach (var investmentProduct in loanProductAppraisalProducts.EligibleIncomeDeductionInvestmentProductCollection)
                    {
                        var eligibileIncomeDeductionInvestmentAccounts = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, investmentProduct.Id, serviceHeader);
                        if (eligibileIncomeDeductionInvestmentAccounts != null && eligibileIncomeDeductionInvestmentAccounts.Any())
                        {
                            _customerAccountAppService.FetchCustomerAccountBalances(eligibileIncomeDeductionInvestmentAccounts, serviceHeader);
                            foreach (var investmentAccount in eligibileIncomeDeductionInvestmentAccounts)
                            {
                                var eligibileIncomeDeductionInvestmentStandingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(investmentAccount.Id, serviceHeader);
                                if (eligibileIncomeDeductionInvestmentStandingOrders != null && eligibileIncomeDeductionInvestmentStandingOrders.Any())
                                {
                                    _customerAccountAppService.FetchCustomerAccountsProductDescription(eligibileIncomeDeductionInvestmentStandingOrders, serviceHeader, true);
                                    foreach (var standingOrder in eligibileIncomeDeductionInvestmentStandingOrders)
                                    {
                                        if (standingOrder.IsLocked)
                                            continue;
                                        if (standingOrder.Trigger != (int)StandingOrderTrigger.Immediate)
                                            continue;
                                        // A fixed charge type is required, since the factor amount
                                        // read below is the fixed charge amount.
                                        if (standingOrder.ChargeType != (int)StandingOrderChargeType.Fixed)
                                            continue;
                                        if (result.LoanAppraisalFactorDTOs.Any(x => x.CustomerAccountId == investmentAccount.Id))
                                            continue;
                                        if (standingOrder.BenefactorCustomerAccountCustomerId == investmentAccount.CustomerId)
                                        {
                                            var appraisalFactor = new LoanAppraisalFactorDTO()
                                            {
                                                Id = Guid.NewGuid(),
                                                LoanCaseId = result.LoanCaseDTO.Id,
                                                CustomerAccountId = investmentAccount.Id,
                                                Description = standingOrder.BeneficiaryProductDescription,
                                                Type = (int) LoanAppraisalFactorType.MonthlyCharge,
                                                Amount = standingOrder.ChargeFixedAmount
                                            };
                                            result.LoanAppraisalFactorDTOs.Add(appraisalFactor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                if (loanProductAppraisalProducts.EligibleIncomeDeductionSavingsProductCollection != null && loanProductAppraisalProducts.EligibleIncomeDeductionSavingsProductCollection.Any())
                {
                    foreach (var savingsProduct in loanProductAppraisalProducts.EligibleIncomeDeductionSavingsProductCollection)
                    {
                        var eligibileIncomeDeductionSavingsAccounts = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, savingsProduct.Id, serviceHeader);
                        if (eligibileIncomeDeductionSavingsAccounts != null && eligibileIncomeDeductionSavingsAccounts.Any())
                        {
                            _customerAccountAppService.FetchCustomerAccountBalances(eligibileIncomeDeductionSavingsAccounts, serviceHeader);
                            foreach (var savingsAccount in eligibileIncomeDeductionSavingsAccounts)
                            {
                                var eligibileIncomeDeductionSavingsStandingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(savingsAccount.Id, serviceHeader);
                                if (eligibileIncomeDeductionSavingsStandingOrders != null && eligibileIncomeDeductionSavingsStandingOrders.Any())
                                {
                                    _customerAccountAppService.FetchCustomerAccountsProductDescription(eligibileIncomeDeductionSavingsStandingOrders, serviceHeader, true);
                                    foreach (var standingOrder in eligibileIncomeDeductionSavingsStandingOrders)
                                    {
                                        if (standingOrder.IsLocked)
                                            continue;
                                        if (standingOrder.Trigger != (int)StandingOrderTrigger.Immediate)
                                            continue;
                                        if (standingOrder.ChargeType != (int) StandingOrderChargeType.Fixed)
                                            continue;
                                        if (result.LoanAppraisalFactorDTOs.Any(x => x.CustomerAccountId == savingsAccount.Id))
                                            continue;
                                        if (standingOrder.BenefactorCustomerAccountCustomerId == savingsAccount.CustomerId)
                                        {
                                            var appraisalFactor = new LoanAppraisalFactorDTO()
                                            {
                                                Id = Guid.NewGuid(),
                                                LoanCaseId = result.LoanCaseDTO.Id,
                                                CustomerAccountId = savingsAccount.Id,
                                                Description = standingOrder.BeneficiaryProductDescription,
                                                Type = (int) LoanAppraisalFactorType.MonthlyCharge,
                                                Amount = standingOrder.ChargeFixedAmount
                                            };
                                            result.LoanAppraisalFactorDTOs.Add(appraisalFactor);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Attached loans are built with the eligibility pass's rules. The loan case fields
            // come straight from the fetched product, because this result carries only the product
            // id and section.
            var customerAccountPageCollection = _customerAccountAppService.FindCustomerAccountsByCustomerId(customerId, true, true, 0, serviceHeader);
            if (customerAccountPageCollection != null && customerAccountPageCollection.PageCollection != null && customerAccountPageCollection.PageCollection.Any())
            {
                foreach (var customerAccount in customerAccountPageCollection.PageCollection)
                {
                    if (customerAccount.CustomerAccountTypeProductCode != (int)CustomerAccountTypeProductCode.LoanProduct)
                        continue;

                    if ((customerAccount.BookBalance * -1) <= 0)
                        continue;

                    if (result.AttachedLoanDTOs.Any(x => x.CustomerAccountId == customerAccount.Id))
                        continue;

                    // The owed parts of principal, interest and carry forwards are summed as the
                    // tariff base: principal -12,000 and interest -300 give 12,300. The principal
                    // part is also passed on its own.
                    if (customerAccount.CustomerAccountTypeTargetProductChargeClearanceFee)
                    {
                        decimal actualPrincipalBalance = 0;
                        if ((customerAccount.PrincipalBalance * -1) > 0)
                            actualPrincipalBalance = Math.Max(customerAccount.PrincipalBalance * -1, 0);
                        decimal actualInterestBalance = 0;
                        if ((customerAccount.InterestBalance * -1) > 0)
                            actualInterestBalance = Math.Max(customerAccount.InterestBalance * -1, 0);
                        decimal actualCarryForwardsBalance = 0;
                        if ((customerAccount.CarryForwardsBalance * -1) > 0)
                            actualCarryForwardsBalance = Math.Max(customerAccount.CarryForwardsBalance * -1, 0);
                        decimal totalValue = actualPrincipalBalance + actualInterestBalance + actualCarryForwardsBalance;
                        // result.LoanCaseDTO carries the requested product's id and section, so
                        // the Credit branch reflects the requested product.
                        var clearanceTariffs = _commissionAppService.ComputeTariffsByLoanProduct((customerAccount.CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees && ((int)result.LoanCaseDTO.LoanRegistrationLoanProductSection).In((int)LoanProductSection.Credit)) ? result.LoanCaseDTO.LoanProductId : customerAccount.CustomerAccountTypeTargetProductId, TariffActivity.LoanClearanceFees, totalValue, actualPrincipalBalance, result.LoanCaseDTO.ApprovedAmount, customerAccount, serviceHeader, true);
                        if (clearanceTariffs != null && clearanceTariffs.Any())
                            customerAccount.ClearanceCharges = clearanceTariffs.Sum(x => x.Amount);
                    }
                    // Repayment details come from the first unlocked standing order that moves
                    // money within the same customer.
                    var loanStandingOrders = _standingOrderAppService.FindStandingOrdersByBeneficiaryCustomerAccountId(customerAccount.Id, serviceHeader);
                    if (loanStandingOrders != null && loanStandingOrders.Any())
                    {
                        foreach (var standingOrder in loanStandingOrders)
                        {
                            if (standingOrder.IsLocked)
                                continue;
                            if (standingOrder.BenefactorCustomerAccountCustomerId != standingOrder.BeneficiaryCustomerAccountCustomerId)
                                continue;
                            customerAccount.StandingOrderId = standingOrder.Id;
                            customerAccount.StandingOrderTrigger = standingOrder.Trigger;
                            customerAccount.StandingOrderDurationStartDate = standingOrder.DurationStartDate;
                            customerAccount.StandingOrderDurationEndDate = standingOrder.DurationEndDate;
                            customerAccount.StandingOrderPrincipal = standingOrder.Principal;
                            customerAccount.StandingOrderInterest = standingOrder.Interest;
                            break;
                        }
                    }

                    // LoanCaseDocumentReferenceNumber and the top-up and partial offsetting flags
                    // are taken from the product here, while the eligibility pass takes them from
                    // its loan case.
                    var attachedLoanDTO = new AttachedLoanDTO
                    {
                        Id = Guid.NewGuid(),
                        LoanCaseId = result.LoanCaseDTO.Id,
                        LoanCaseDocumentReferenceNumber = loanProductDTO.DocumentReferenceNumber,
                        LoanCaseLoanProductId = loanProductId,
                        LoanCaseLoanRegistrationAllowDiscretionaryTopup = loanProductDTO.LoanRegistrationAllowDiscretionaryTopup,
                        LoanCaseLoanRegistrationPermitPartialOffsetting = loanProductDTO.LoanRegistrationPermitPartialOffsetting,
                        CustomerAccountBranchId = customerAccount.BranchId,
                        CustomerAccountCustomerId = customerAccount.CustomerId,
                        CustomerAccountCustomerSerialNumber = customerAccount.CustomerSerialNumber,
                        CustomerAccountCustomerAccountTypeProductCode = customerAccount.CustomerAccountTypeProductCode,
                        CustomerAccountCustomerAccountTypeTargetProductId = customerAccount.CustomerAccountTypeTargetProductId,
                        CustomerAccountCustomerAccountTypeTargetProductCode = customerAccount.CustomerAccountTypeTargetProductCode,
                        CustomerAccountTypeTargetProductDescription = customerAccount.CustomerAccountTypeTargetProductDescription,
                        CustomerAccountTypeTargetProductProductSection = customerAccount.CustomerAccountTypeTargetProductSection,
                        CustomerAccountTypeTargetProductIsMicrocredit = customerAccount.CustomerAccountTypeTargetProductIsMicrocredit,
                        CustomerAccountTypeTargetProductChargeClearanceFee = customerAccount.CustomerAccountTypeTargetProductChargeClearanceFee,
                        CustomerAccountTypeTargetProductLoanRegistrationRoundingType = customerAccount.CustomerAccountTypeTargetProductRoundingType,
                        CustomerAccountTypeTargetProductLoanRegistrationPaymentFrequencyPerYear = customerAccount.CustomerAccountTypeTargetProductLoanRegistrationPaymentFrequencyPerYear,
                        CustomerAccountTypeTargetProductLoanInterestOffsettingPercentageRate = customerAccount.CustomerAccountTypeTargetProductLoanInterestOffsettingPercentageRate,
                        CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting = customerAccount.CustomerAccountTypeTargetProductLoanInterestChargeForOffsetting,
                        CustomerAccountTypeTargetProductIsDefaultersProduct = customerAccount.CustomerAccountTypeTargetProductIsDefaultersProduct,
                        CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees = customerAccount.CustomerAccountTypeTargetProductApplyPrincipalLoanClearanceFees,

                        CustomerAccountId = customerAccount.Id,
                        PrincipalBalance = customerAccount.PrincipalBalance,
                        InterestBalance = customerAccount.InterestBalance,
                        PenaltyBalance = customerAccount.PenaltyBalance,
                        CarryForwardsBalance = customerAccount.CarryForwardsBalance,
                        ClearanceCharges = customerAccount.ClearanceCharges,
                        CustomerAccountLoanCaseDisbursedDate = customerAccount.LoanCaseDisbursedDate,
                        LoanDefaultAmount = customerAccount.LoanDefaultAmount,
                        LoanDefaultTimeline = customerAccount.LoanDefaultTimeline,
                        LoanClassification = customerAccount.LoanClassification,
                        StandingOrderDurationStartDate = customerAccount.StandingOrderDurationStartDate,
                        StandingOrderDurationEndDate = customerAccount.StandingOrderDurationEndDate,
                        StandingOrderPrincipal = customerAccount.StandingOrderPrincipal,
                        StandingOrderInterest = customerAccount.StandingOrderInterest,
                        IsSelected = customerAccount.CustomerAccountTypeTargetProductId == result.LoanCaseDTO.LoanProductId
                    };

                    if (result.AttachedLoanDTOs.Any(x => x.CustomerAccountId == customerAccount.Id))
                        continue;
                    result.AttachedLoanDTOs.Add(attachedLoanDTO);
                }
                // Set only
                if (loanProductAppraisalProducts != null && loanProductAppraisalProducts.LoanProductCollection != null)
                {
                    // Marks as selected the first attached loan of each appraisal product; nothing
                    // is ever deselected.
                    foreach (var loanProduct in loanProductAppraisalProducts.LoanProductCollection)
                    {
                        var targetItem = result.AttachedLoanDTOs.FirstOrDefault(x => x.CustomerAccountCustomerAccountTypeTargetProductId == loanProduct.Id);
                        if (targetItem != null)
                        {
                            targetItem.IsSelected = true;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Recomputes only the maximum amount and percentage from the auxiliary conditions, with
        /// the eligibility pass's rules, so a caller can refresh the cap without repeating the
        /// gating checks. Failures are gathered in a list and thrown as one comma-joined message.
        /// </summary>
        public async System.Threading.Tasks.Task<LoanProcessDTO> FindLoanProcessPreRequisitesMaximumPrincipalAmountAndMaximumPercentageAsync(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader)
        {
            var result = new LoanProcessDTO();

            // The product is not null-checked; when it is missing, the assignment of its maximum
            // throws.
            var loanProductDTO = _loanProductAppService.FindLoanProduct(loanProductId, serviceHeader);
            // The product's configured maximum applies unless a condition below computes one from
            // dividends, fixed deposits or a prior loan case. The returned maximum percentage is
            // left as computed.
            result.LoanCaseDTO.LoanRegistrationMaximumAmount = loanProductDTO.LoanRegistrationMaximumAmount;
            var auxiliaryLoanConditions = _loanProductAppService.FindLoanProductAuxiliaryConditions(loanProductId, serviceHeader);
            if (auxiliaryLoanConditions != null && auxiliaryLoanConditions.Any())
            {
                var conditionsStringBuilder = new System.Collections.Generic.List<string>();

                // Conditions in neither list are ignored. Those in the first list are handled in
                // the order returned, and whichever of dividends and fixed deposits passes later
                // sets the cap.
                var nonExclusives = auxiliaryLoanConditions.Where(x =>
                    x.Condition == (int) AuxiliaryLoanCondition.TargetLoanRequiredBalanceGreaterThanZero ||
                    x.Condition == (int) AuxiliaryLoanCondition.ConditionalLending ||
                    x.Condition == (int) AuxiliaryLoanCondition.AttachedDividendsBalance ||
                    x.Condition == (int) AuxiliaryLoanCondition.FixedDepositsBalance);
                var mutuallyExclusiveLoanCaseStates = auxiliaryLoanConditions.Where(x =>
                    x.Condition == (int) AuxiliaryLoanCondition.LoanCaseGrantedThreshold ||
                    x.Condition == (int) AuxiliaryLoanCondition.LoanCaseProcessingThreshold ||
                    x.Condition == (int) AuxiliaryLoanCondition.LoanCaseAppraisedThreshold ||
                    x.Condition == (int) AuxiliaryLoanCondition.LoanCaseAuditThreshold);

                if (nonExclusives != null && nonExclusives.Any())
                {
                    foreach (var conditionalLoan in nonExclusives)
                    {
                        switch ((AuxiliaryLoanCondition)conditionalLoan.Condition)
                        {
                            case AuxiliaryLoanCondition.TargetLoanRequiredBalanceGreaterThanZero:
                                var targetLoanAccounts = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, conditionalLoan.TargetLoanProductId, serviceHeader);
                                _customerAccountAppService.FetchCustomerAccountBalances(targetLoanAccounts, serviceHeader);
                                // Adds a failure when any target-product account has a negative
                                // book balance, meaning something is still owed on it.
                                if (targetLoanAccounts != null && targetLoanAccounts.Any(x => (x.BookBalance*-1) > 0))
                                    conditionsStringBuilder.Add(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), conditionalLoan.ConditionDescription, String.Format("{0}", conditionalLoan.TargetLoanProductDescription).Trim()));
                                break;
                            case AuxiliaryLoanCondition.ConditionalLending:
                                var existsInConditionalLendingList = await _conditionalLendingAppService.FetchCustomerConditionalLendingStatusAsync(customerId, conditionalLoan.TargetLoanProductId, serviceHeader);
                                if (!existsInConditionalLendingList)
                                    conditionsStringBuilder.Add(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), conditionalLoan.ConditionDescription, String.Format("{0}", conditionalLoan.TargetLoanProductDescription).Trim()));
                                break;
                            case AuxiliaryLoanCondition.AttachedDividendsBalance:
                                var dividendsPayable = _sqlCommandAppService.ComputeDividendsPayable(customerId, serviceHeader);
                                // A positive dividends figure sets the cap to the condition's
                                // percentage of it, rounded to four decimals: 40 percent of 12,500
                                // gives 5,000. Otherwise a failure message is added.
                                if (dividendsPayable*-1 < 0)
                                {
                                    result.LoanCaseDTO.MaximumAmountPercentage = conditionalLoan.MaximumEligiblePercentage;
                                    result.LoanCaseDTO.LoanRegistrationMaximumAmount = Math.Round(Convert.ToDecimal(result.LoanCaseDTO.MaximumAmountPercentage * Convert.ToDouble(dividendsPayable) / 100), 4);
                                }
                                else
                                    conditionsStringBuilder.Add(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), conditionalLoan.ConditionDescription, String.Format("{0}", conditionalLoan.TargetLoanProductDescription).Trim()));
                                break;
                            case AuxiliaryLoanCondition.FixedDepositsBalance:
                                var fixedDepositsPayable = _sqlCommandAppService.ComputeFixedDepositsPayable(customerId, serviceHeader);
                                // Fixed deposits follow the same rule: 75 percent of 20,000 gives
                                // a cap of 15,000. A non-positive figure adds a failure message.
                                if (fixedDepositsPayable * -1 < 0)
                                {
                                    result.LoanCaseDTO.MaximumAmountPercentage = conditionalLoan.MaximumEligiblePercentage;
                                    result.LoanCaseDTO.LoanRegistrationMaximumAmount = Math.Round(Convert.ToDecimal(result.LoanCaseDTO.MaximumAmountPercentage * Convert.ToDouble(fixedDepositsPayable) / 100), 4);
                                }
                                else
                                    conditionsStringBuilder.Add(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), conditionalLoan.ConditionDescription, String.Format("{0}", conditionalLoan.TargetLoanProductDescription).Trim()));
                                break;
                        }
                    }
                }
                if (mutuallyExclusiveLoanCaseStates != null && mutuallyExclusiveLoanCaseStates.Any())
                {
                    // Threshold conditions are kept only when the loan case service returns cases
                    // for them; the remaining pairs then overwrite the cap in order.
                    var targetList = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<LoanProductAuxiliaryConditionDTO, System.Collections.Generic.List<LoanCaseDTO>>>();
                    foreach (var state in mutuallyExclusiveLoanCaseStates)
                    {
                        var exclusiveLoanCases = _loanCaseAppService.FindLoanCasesByCustomerIdAndLoanProductIdAndAuxiliaryLoanCondition(customerId, state.TargetLoanProductId, state.Condition, serviceHeader);
                        if (exclusiveLoanCases != null && exclusiveLoanCases.Any())
                        {
                            targetList.Add(new System.Collections.Generic.KeyValuePair<LoanProductAuxiliaryConditionDTO, System.Collections.Generic.List<LoanCaseDTO>>(state, exclusiveLoanCases));
                        }
                    }
                    if (targetList.Any())
                    {
                        foreach (var kvp in targetList)
                        {
                            if (kvp.Value != null && kvp.Value.Any())
                            {
                                foreach (var loanCase in kvp.Value)
                                {
                                    result.LoanCaseDTO.ParentId = loanCase.Id;
                                    result.LoanCaseDTO.MaximumAmountPercentage = kvp.Key.MaximumEligiblePercentage;
                                    switch ((AuxiliaryLoanCondition) kvp.Key.Condition)
                                    {
                                        case AuxiliaryLoanCondition.LoanCaseGrantedThreshold:
                                        case AuxiliaryLoanCondition.LoanCaseProcessingThreshold:
                                            // This is the same threshold rule as in eligibility.
                                            // The last matching case wins.
                                            result.LoanCaseDTO.LoanRegistrationMaximumAmount = Math.Round(Convert.ToDecimal(result.LoanCaseDTO.MaximumAmountPercentage * Convert.ToDouble(loanCase.ApprovedAmount - loanCase.TotalAttachedLoansBalance) / 100), 4);
                                            break;
                                        case AuxiliaryLoanCondition.LoanCaseAppraisedThreshold:
                                            result.LoanCaseDTO.LoanRegistrationMaximumAmount = Math.Round(Convert.ToDecimal(result.LoanCaseDTO.MaximumAmountPercentage * Convert.ToDouble(loanCase.AppraisedAmount - loanCase.TotalAttachedLoansBalance) / 100), 4);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // When no threshold condition found any case, each one reports a failure.
                        foreach (var state in mutuallyExclusiveLoanCaseStates)
                        {
                            conditionsStringBuilder.Add(string.Format("Sorry, but '{0}' is {1} - '{2}'!", String.Format("{0}", loanProductDTO.Description).Trim(), state.ConditionDescription, String.Format("{0}", state.TargetLoanProductDescription).Trim()));
                        }
                    }
                }
                // Messages are joined into one line with commas. Any comma inside a message is
                // first turned into a dash so the separators stay distinct: "a, b" and "c" give
                // "a- b,c".
                if (conditionsStringBuilder.Count > 0)
                    throw new InvalidOperationException(string.Join(",", conditionsStringBuilder.Select(s => s.Replace(",", "-"))));
            }

            return result;
        }

        /// <summary>
        /// Recomputes only the income figures for the product's assessment mode, with the
        /// eligibility pass's rules; no customer checks run. Modes other than credit batch and
        /// cross-foot return the unfilled result.
        /// </summary>
        public LoanProcessDTO FindLoanProcessPrerequisitesLatestIncome(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader)
        {
            var result = new LoanProcessDTO();
            var loanProductDTO = _loanProductAppService.FindLoanProduct(loanProductId, serviceHeader);
            switch ((LoaneeIncomeAssessmentMode)loanProductDTO.LoanRegistrationIncomeAssessmentMode)
            {
                case LoaneeIncomeAssessmentMode.CreditBatch:

                    result.CreditBatchEntryDTOs = _creditBatchAppService.FindLoanAppraisalCreditBatchEntriesByCustomerId(customerId, loanProductId, serviceHeader);
                    _customerAccountAppService.FetchCustomerAccountsProductDescription(result.CreditBatchEntryDTOs, serviceHeader, true);
                    if (result.CreditBatchEntryDTOs != null && result.CreditBatchEntryDTOs.Any())
                    {
                        // The newest credit batch entry counts only if its batch is Active; the
                        // income count is all Settled entries.
                        result.LoanCaseDTO.LoanProductLatestIncome = result.CreditBatchEntryDTOs.OrderBy(x => x.CreatedDate).TakeLast(1).Where(x => x.CreditBatchStatus == CreditBatchStatus.Active).Sum(y => y.TotalValue);
                        result.LoanCaseDTO.TotalNumberOfIncomes = result.CreditBatchEntryDTOs.Where(x => x.Status == EntryStatus.Settled).Count();
                        result.NetIncome = result.LoanCaseDTO.LoanProductLatestIncome;
                    }
                    // For administrative customers, closed pay slips replace the figures whenever
                    // any pay slip exists.
                    result.IsAdministrativeCustomer = _customerAppService.CustomerIsAdministrative(customerId, serviceHeader);
                    if (result.IsAdministrativeCustomer)
                    {
                        result.PaySlipDTOs = _paySlipAppService.FindLoanAppraisalPaySlipsByCustomerId(customerId, loanProductId, serviceHeader);
                        if (result.PaySlipDTOs != null && result.PaySlipDTOs.Any())
                        {
                            result.LoanCaseDTO.LoanProductLatestIncome = result.PaySlipDTOs.OrderBy(x => x.CreatedDate).TakeLast(1).Where(x => x.SalaryPeriodStatus == SalaryPeriodStatus.Closed).Sum(y => y.NetPay);
                            result.LoanCaseDTO.TotalNumberOfIncomes = result.PaySlipDTOs.Where(x => x.SalaryPeriodStatus == SalaryPeriodStatus.Closed).Count();
                            result.NetIncome = result.LoanCaseDTO.LoanProductLatestIncome;
                        }
                    }
                    break;
                case LoaneeIncomeAssessmentMode.PredefinedCrossFoot:
                    // The average and the consecutive count come straight from the SQL command
                    // service.
                    var loaneeIncomeAssessment = _sqlCommandAppService.EvaluateLoaneeIncome(customerId, loanProductId, serviceHeader);
                    if (loaneeIncomeAssessment != null)
                    {
                        result.LoanCaseDTO.LoanProductLatestIncome = loaneeIncomeAssessment.Average;
                        result.LoanCaseDTO.TotalNumberOfIncomes = loaneeIncomeAssessment.ConsecutiveCount;
                        result.NetIncome = result.LoanCaseDTO.LoanProductLatestIncome;
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Runs only the gating checks of the eligibility pass, in the same order and with the same
        /// messages. It returns the requested product's loan balance on the loan case and, when
        /// sanity checks ran and passed, the fetched in-process list.
        /// </summary>
        public async System.Threading.Tasks.Task<LoanProcessDTO> FindLoanProcessPreRequisitesAcquireCustomerInformationAsync(Guid loanProductId, Guid customerId, ServiceHeader serviceHeader)
        {
            var result = new LoanProcessDTO();
            var loanProductDTO = _loanProductAppService.FindLoanProduct(loanProductId, serviceHeader);
            var customerDTO = _customerAppService.FindCustomer(customerId, serviceHeader);

            // The first failing check throws. The order is: locked, record status, membership
            // status, then membership period.
            if (customerDTO.IsLocked)
                throw new InvalidOperationException("Customer is locked.");
            if (!customerDTO.RecordStatus.In((int)RecordStatus.Verified))
                throw new InvalidOperationException("Customer record status is " + customerDTO.RecordStatusDescription + ".");
            if (!customerDTO.MembershipStatus.In((int)MembershipStatus.Active, (int)MembershipStatus.Matured))
                throw new InvalidOperationException("Customer membership status is " + customerDTO.MembershipStatusDescription + ".");
            if (customerDTO.MembershipPeriod < loanProductDTO.LoanRegistrationMinimumMembershipPeriod)
                throw new InvalidOperationException(string.Format("Sorry, but loan product '{0}' REQUIRES a minimum membership period of {1} month(s).", loanProductDTO.Description.Trim(), loanProductDTO.LoanRegistrationMinimumMembershipPeriod));
            // Employees of branch companies that enforce sanity checks are blocked by any loan
            // case in process, and the cases are listed one per line.
            var employeeDTO = _employeeAppService.FindEmployeeByCustomerId(customerDTO.Id, serviceHeader);
            if (employeeDTO != null)
            {
                if (employeeDTO.BranchCompanyEnforceLoanApplicationSanityChecks)
                {
                    result.LoanCaseDTOs = _loanCaseAppService.FindLoanCasesByCustomerIdInProcess(customerDTO.Id, serviceHeader);
                    if (result.LoanCaseDTOs != null && result.LoanCaseDTOs.Any())
                    {
                        var stringBuilder = new StringBuilder();
                        foreach (var loanCaseDTO in result.LoanCaseDTOs)
                        {
                            stringBuilder.AppendLine("Customer has " + loanCaseDTO.LoanProductDescription + " application in process - Loan# " + loanCaseDTO.PaddedSerialNumber + " : " + loanCaseDTO.StatusDescription);
                        }
                        throw new InvalidOperationException(stringBuilder.ToString());
                    }
                }
            }

            // Any exemption entry for this customer and product blocks the application.
            var loanProductExemptionEntries = await _loanProductExemptionAppService.FindLoanProductExemptionEntriesByCustomerIdAndLoanProductIdAsync(customerId, loanProductId, serviceHeader);
            if (loanProductExemptionEntries != null && loanProductExemptionEntries.Any())
                throw new InvalidOperationException("Sorry, but the selected customer is exempted from loan product '" + loanProductDTO.Description.Trim() + "' application.");

            // Owed balance of the requested product: book plus carry forwards, summed over the
            // customer's accounts for it after balances are fetched. Negative means owed, and with
            // the reject flag any owed amount throws.
            var loanProductCustomerAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, loanProductId, serviceHeader);
            if (loanProductCustomerAccountDTOs != null)
            {
                if (loanProductCustomerAccountDTOs.Any())
                {
                    _customerAccountAppService.FetchCustomerAccountBalances(loanProductCustomerAccountDTOs, serviceHeader);
                    result.LoanCaseDTO.LoanProductLoanBalance = loanProductCustomerAccountDTOs.Sum(x => x.BookBalance + x.CarryForwardsBalance);
                }
            }
            if (loanProductDTO.LoanRegistrationRejectIfMemberHasBalance && (result.LoanCaseDTO.LoanProductLoanBalance*-1) > 0)
                throw new InvalidOperationException("Sorry, but loan product '" + loanProductDTO.Description.Trim() + "' IS NOT open to members with an outstanding balance.");
            return result;
        }

        /// <summary>
        /// Builds the deductions schedule for a loan case the caller has filled in, using the
        /// attached loans the caller chose. When the loan case has a membership class, a
        /// disbursement mode is picked from the customer's savings product. The guarantor
        /// evaluation supplies investment figures, the loan case gets a new Id, and the loan case
        /// service evaluates the deductions. Net disbursement is the approved amount less the sum
        /// of those deductions.
        /// </summary>
        public LoanProcessDTO FindLoanProcessPreRequisitesDeductionsSchedule(System.Collections.Generic.List<AttachedLoanDTO> attachedLoans, LoanCaseDTO loanCaseDto, ServiceHeader serviceHeader)
        {
            // Fallbacks: these new DTOs are what remain when no savings product or disbursement
            // mode is found, or when the loan case has no membership class.
            SavingsProductDTO savingsProductDTO = new SavingsProductDTO();
            LoanDisbursementModeDTO loanDisbursementModeDTO = new LoanDisbursementModeDTO();
            var result = new LoanProcessDTO();

            #region References
            if (loanCaseDto.CustomerMembershipClassId != null)
            {
                var membershipClassAttachedProducts = _membershipClassAppService.FindAttachedProducts(loanCaseDto.CustomerMembershipClassId.Value, serviceHeader, true);
                if (membershipClassAttachedProducts != null && membershipClassAttachedProducts.SavingsProductCollection != null && membershipClassAttachedProducts.SavingsProductCollection.Any())
                {
                    foreach (var savingsProduct in membershipClassAttachedProducts.SavingsProductCollection)
                    {
                        // A savings product qualifies when the customer holds at least one
                        // non-closed account in it. All returns true for an empty list, so a
                        // product with no accounts is skipped just like one whose accounts are all
                        // closed.
                        var customerSavingsAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(loanCaseDto.CustomerId, savingsProduct.Id, serviceHeader);
                        if (customerSavingsAccountDTOs == null)
                            continue;
                        if (customerSavingsAccountDTOs.All(x => x.Status == (int)CustomerAccountStatus.Closed))
                            continue;
                        savingsProductDTO = savingsProduct;
                        break;
                    }
                }
                else
                {
                    // A class with no attached savings products falls back to the default savings
                    // product, which is used only when the customer has a non-closed account in
                    // it.
                    var defaultSavingsProduct = _savingsProductAppService.FindDefaultSavingsProduct(serviceHeader);
                    if (defaultSavingsProduct != null)
                    {
                        var customerSavingsAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(loanCaseDto.CustomerId, defaultSavingsProduct.Id, serviceHeader);
                        if (customerSavingsAccountDTOs != null && customerSavingsAccountDTOs.Any(x => x.Status != (int)CustomerAccountStatus.Closed))
                        {
                            savingsProductDTO = defaultSavingsProduct;
                        }
                    }
                }

                // When the chosen product's Id is not Guid.Empty, its linked mode is looked up;
                // otherwise the default mode is looked up. If either lookup returns null, the
                // fallback mode is kept.
                if (savingsProductDTO.Id != Guid.Empty)
                {
                    var savingsLoanDisbursementModeDTO = _loanDisbursementModeAppService.FindLoanDisbursementModeWithSavingsProductId(savingsProductDTO.Id, serviceHeader);
                    if (savingsLoanDisbursementModeDTO != null)
                    {
                        loanDisbursementModeDTO = savingsLoanDisbursementModeDTO;
                    }
                }
                else
                {
                    var defaultLoanDisbursementModeDTO = _loanDisbursementModeAppService.FindDefaultLoanDisbursementMode(serviceHeader);
                    if (defaultLoanDisbursementModeDTO != null)
                    {
                        loanDisbursementModeDTO = defaultLoanDisbursementModeDTO;
                    }
                }
            }
            #endregion

            #region Evaluations

            // The investments balance, multiplier and outstanding balances divisor come from the
            // guarantor evaluation, with the customer as both loanee and guarantor. They are
            // written onto the loan case, together with a fresh Id, before the deductions are
            // evaluated.
            var loanGuarantorEvaluationDTO = _loanGuarantorAppService.EvaluateLoanGuarantorCommitments(loanCaseDto.CustomerId, loanCaseDto.LoanProductId, loanCaseDto.CustomerId, serviceHeader);
            loanCaseDto.Id = Guid.NewGuid();
            loanCaseDto.LoanProductInvestmentsBalance = loanGuarantorEvaluationDTO.TotalShares;
            loanCaseDto.LoanRegistrationInvestmentsMultiplier = loanGuarantorEvaluationDTO.LoaneeAppraisalFactor;
            loanCaseDto.TotalLoansBalanceDivisor = loanGuarantorEvaluationDTO.LoaneeOustandingBalancesDivisor;
            // The deductions depend on the disbursement mode and attached loans chosen above; the
            // fourth argument is passed as null.
            var loanCaseDeductionDTOs = _loanCaseAppService.EvaluateLoanCaseDeductions(loanCaseDto, loanDisbursementModeDTO, attachedLoans, null, serviceHeader);

            #endregion

            result.DeductionSchedule = loanCaseDeductionDTOs;
            result.LoanDisbursementModeDTO = loanDisbursementModeDTO;
            // Net disbursement: approved 100,000 with deductions of 2,000 and 500 gives 97,500.
            // With no deductions, it equals the approved amount.
            result.NetDisbursedAmount = loanCaseDto.ApprovedAmount - loanCaseDeductionDTOs.Sum(x => x.Amount);
            return result;
        }

        /// <summary>
        /// Finds the savings product a loan would be disbursed to, using the eligibility pass's
        /// rules. It returns null when the customer is not found, and a new SavingsProductDTO when
        /// there is no membership class or no qualifying product. Otherwise it returns the first
        /// qualifying attached product, or the default savings product.
        /// </summary>
        public SavingsProductDTO FindLoanProcessPreRequisitesSavingsProduct(Guid customerId, Guid loanProductId, ServiceHeader serviceHeader)
        {
            var customerDTO = _customerAppService.FindCustomer(customerId, serviceHeader);
            var defaultSavingsProductDTO = new SavingsProductDTO();
            if (customerDTO == null)
                return null;
            if (customerDTO.MembershipClassId != null)
            {
                var membershipClassAttachedProducts = _membershipClassAppService.FindAttachedProducts(customerDTO.MembershipClassId.Value, serviceHeader, true);
                if (membershipClassAttachedProducts != null && membershipClassAttachedProducts.SavingsProductCollection != null && membershipClassAttachedProducts.SavingsProductCollection.Any())
                {
                    // The first attached savings product with a non-closed customer account wins;
                    // an empty account list counts as all closed.
                    foreach (var savingsProduct in membershipClassAttachedProducts.SavingsProductCollection)
                    {
                        var customerSavingsAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerId, savingsProduct.Id, serviceHeader);
                        if (customerSavingsAccountDTOs == null)
                            continue;
                        if (customerSavingsAccountDTOs.All(x => x.Status == (int)CustomerAccountStatus.Closed))
                            continue;
                        defaultSavingsProductDTO = savingsProduct;
                        break;
                    }
                }
                else
                {
                    // A class without attached savings products falls back to the default savings
                    // product, but only when the customer holds a non-closed account in it.
                    var defaultSavingsProduct = _savingsProductAppService.FindDefaultSavingsProduct(serviceHeader);
                    if (defaultSavingsProduct != null)
                    {
                        var customerSavingsAccountDTOs = _customerAccountAppService.FindCustomerAccountDTOsByCustomerIdAndCustomerAccountTypeTargetProductId(customerDTO.Id, defaultSavingsProduct.Id, serviceHeader);
                        if (customerSavingsAccountDTOs != null && customerSavingsAccountDTOs.Any(x => x.Status != (int)CustomerAccountStatus.Closed))
                        {
                            defaultSavingsProductDTO = defaultSavingsProduct;
                        }
                    }
                }
            }
            return defaultSavingsProductDTO;
        }
    }
}
