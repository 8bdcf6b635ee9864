using System;
using System.Collections.Generic;
using System.Linq;
using Application.MainBoundedContext.DTO.AccountsModule;
using Application.MainBoundedContext.DTO.BackOfficeModule;
using Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderHistoryAgg;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.LoanCaseAgg;
using Domain.Seedwork;
using Domain.Seedwork.Specification;
using Infrastructure.Crosscutting.Framework.Extensions;
using Infrastructure.Crosscutting.Framework.Logging;
using Infrastructure.Crosscutting.Framework.Utils;
using Valrezo.EntityFramework.Interfaces;
using Application.MainBoundedContext.DTO;
using Application.MainBoundedContext.Services;

namespace Application.MainBoundedContext.BackOfficeModule.Services
{
    /// <summary>
    /// Keeps only its injected dependencies between calls; every result is written onto the DTO
    /// argument, so callers read the figures from the same instance they passed in.
    /// </summary>
    public class AgingAnalysisAppService : IAgingAnalysisAppService
    {
        /// <summary>
        /// Creates the read-only scopes that wrap the loan case and standing order history
        /// repository reads.
        /// </summary>
        private readonly IDbContextScopeFactory _dbContextScopeFactory;
        private readonly IRepository<LoanCase> _loanCaseRepository;
        /// <summary>
        /// Queried only by EvaluateIsRipeForExecution, to see whether the order already has history
        /// since its expected due date.
        /// </summary>
        private readonly IRepository<StandingOrderHistory> _standingOrderHistoryRepository;
        /// <summary>
        /// Supplies the cached current risk classification mode and the day-range schedules that
        /// belong to it.
        /// </summary>
        private readonly IRiskClassificationModeAppService _riskClassificationModeAppService;
        /// <summary>
        /// Supplies NPer and RepaymentSchedule, the amortization calculations both evaluators are
        /// built on.
        /// </summary>
        private readonly IFinancialsService _financialsService;
        /// <summary>
        /// Source of every book and available balance figure, queried by movement code and cut-off
        /// date.
        /// </summary>
        private readonly ISqlCommandAppService _sqlCommandAppService;
        private readonly ILogger _logger;

        /// <summary>
        /// AgingAnalysisAppService constructor
        /// </summary>
        /// <param name="dbContextScopeFactory"></param>
        /// <param name="loanCaseRepository"></param>
        /// <param name="standingOrderHistoryRepository"></param>
        /// <param name="riskClassificationModeAppService"></param>
        /// <param name="financialsService"></param>
        /// <param name="sqlCommandAppService"></param>
        /// <param name="logger"></param>
        public AgingAnalysisAppService(IDbContextScopeFactory dbContextScopeFactory, IRepository<LoanCase> loanCaseRepository, IRepository<StandingOrderHistory> standingOrderHistoryRepository, IRiskClassificationModeAppService riskClassificationModeAppService, IFinancialsService financialsService, ISqlCommandAppService sqlCommandAppService, ILogger logger)
        {
            // Every dependency is required; a null argument fails construction at once rather than
            // surfacing later as a NullReferenceException inside an evaluation.
            if (dbContextScopeFactory == null)
                throw new ArgumentNullException("dbContextScopeFactory");
            if (loanCaseRepository == null)
                throw new ArgumentNullException("loanCaseRepository");
            if (standingOrderHistoryRepository == null)
                throw new ArgumentNullException("standingOrderHistoryRepository");
            if (riskClassificationModeAppService == null)
                throw new ArgumentNullException("riskClassificationModeAppService");
            if (financialsService == null)
                throw new ArgumentNullException("financialsService");
            if (sqlCommandAppService == null)
                throw new ArgumentNullException("sqlCommandAppService");
            if (logger == null)
                throw new ArgumentNullException("logger");
            _dbContextScopeFactory = dbContextScopeFactory;
            _loanCaseRepository = loanCaseRepository;
            _standingOrderHistoryRepository = standingOrderHistoryRepository;
            _riskClassificationModeAppService = riskClassificationModeAppService;
            _financialsService = financialsService;
            _sqlCommandAppService = sqlCommandAppService;
            _logger = logger;
        }

        /// <summary>
        /// Fills the Loan* arrears, classification and provision fields of customerAccountDTO as of
        /// loanClassificationDate. It returns without touching the DTO when the account is null, no
        /// current risk mode or schedule is cached, or the account has no usable loan case.
        /// PrincipalBalance must already be loaded by the caller, because it is read here and never
        /// fetched.
        /// </summary>
        public void EvaluateLoanArrearsPosition(CustomerAccountDTO customerAccountDTO, DateTime loanClassificationDate, ServiceHeader serviceHeader)
        {
            if (customerAccountDTO == null)
                return;

            // The mode supplies TruncateDecimals and NegligibleBalance, and its Id selects the day
            // brackets; without a mode no classification is possible, so evaluation stops.
            var riskClassificationModeDTO = _riskClassificationModeAppService.FindCachedCurrentRiskClassificationMode(serviceHeader);
            if (riskClassificationModeDTO == null)
                return;

            var riskClassificationScheduleDTOs = _riskClassificationModeAppService.FindCachedRiskClassificationSchedules(riskClassificationModeDTO.Id, serviceHeader);
            // An empty bracket list also ends evaluation, so no partial arrears figures are
            // written when classification could not follow.
            if (riskClassificationScheduleDTOs == null || !riskClassificationScheduleDTOs.Any())
                return;
            
            // Both a null and an empty Guid mean the account has no loan case to build a schedule
            // from.
            if (customerAccountDTO.LoanCaseId == null) 
                return;
            
            if (customerAccountDTO.LoanCaseId.Value == Guid.Empty) 
                return;

            // A null summary, for example for a loan case id the repository does not find, also
            // ends evaluation.
            var loanCaseSummaryDTO = FindLoanCaseSummary(customerAccountDTO.LoanCaseId.Value, serviceHeader);
            if (loanCaseSummaryDTO == null)
                return;

            // The schedule is built from the full approved amount plus the audit top-up, passed as
            // a negative number; 100,000 approved and 5,000 topped up give -105,000.
            var principal = -1.0 * (double)(loanCaseSummaryDTO.ApprovedAmount + loanCaseSummaryDTO.AuditTopUpAmount);

            // cashBalanceSL is the magnitude of the principal balance: -12,000 becomes 12,000 and
            // a positive 500 stays 500, so it can be compared directly with rounded schedule
            // balances.
            var cashBalanceSL = (customerAccountDTO.PrincipalBalance * -1) > 0 ? (customerAccountDTO.PrincipalBalance * -1) : customerAccountDTO.PrincipalBalance;

            // Truncation drops the fractional part before any comparison, so 12,000.40 becomes
            // 12,000 and cannot exceed a whole-number expected balance of 12,000 by the fraction
            // alone.
            if (riskClassificationModeDTO.TruncateDecimals)
                cashBalanceSL = Math.Truncate(cashBalanceSL);

            // Collects every result before it is copied to the account; fields that no branch sets
            // keep their defaults and are copied as they are.
            var loanArrearsPositionDTO = new LoanArrearsPositionDTO();

            // Term, frequency, grace period, interest mode, rate, rounding and due-date rebasing
            // come from the loan registration, and the schedule starts from the disbursement date;
            // the code below treats the row order as period order.
            var repaymentScheduleDTOs = _financialsService.RepaymentSchedule(loanCaseSummaryDTO.LoanRegistrationTermInMonths, loanCaseSummaryDTO.LoanRegistrationPaymentFrequencyPerYear, loanCaseSummaryDTO.LoanRegistrationGracePeriod, loanCaseSummaryDTO.LoanInterestCalculationMode, loanCaseSummaryDTO.LoanInterestAnnualPercentageRate, principal, loanCaseSummaryDTO.LoanRegistrationRoundingType, loanCaseSummaryDTO.DisbursedDate, loanCaseSummaryDTO.LoanRegistrationRebasePaymentDueDate);
            // Count is read without a null check, so RepaymentSchedule must return a list rather
            // than null.
            if (repaymentScheduleDTOs.Count != 0)
            {
                // The final row describes the last instalment of the whole schedule, independent
                // of the classification date.
                var lastRepaymentScheduleDTO = repaymentScheduleDTOs.LastOrDefault();
                if (lastRepaymentScheduleDTO != null)
                {
                    loanArrearsPositionDTO.LastPayment = lastRepaymentScheduleDTO.Payment;
                    loanArrearsPositionDTO.LastPrincipalPayment = lastRepaymentScheduleDTO.PrincipalPayment;
                    loanArrearsPositionDTO.LastInterestPayment = lastRepaymentScheduleDTO.InterestPayment;
                    loanArrearsPositionDTO.LastPaymentDueDate = lastRepaymentScheduleDTO.DueDate;
                }

                // Totals span every period, giving the full principal and interest the schedule
                // expects over the life of the loan.
                loanArrearsPositionDTO.TotalPrincipalPayment = repaymentScheduleDTOs.Sum(x => x.PrincipalPayment);
                loanArrearsPositionDTO.TotalInterestPayment = repaymentScheduleDTOs.Sum(x => x.InterestPayment);
            }

            // Picks the most recent instalment already due: rows due 30, 60 and 90 days after
            // disbursement with classification on day 75 select the day-60 row.
            var lastExpectedRepaymentScheduleDTO = repaymentScheduleDTOs.Where(x => x.DueDate <= loanClassificationDate).TakeLast(1).FirstOrDefault();
            if (lastExpectedRepaymentScheduleDTO != null)
            {
                loanArrearsPositionDTO.ExpectedPaymentDueDate = lastExpectedRepaymentScheduleDTO.DueDate;
                loanArrearsPositionDTO.ExpectedPrincipalPayment = Math.Round(lastExpectedRepaymentScheduleDTO.PrincipalPayment, 2);
                loanArrearsPositionDTO.ExpectedInterestPayment = Math.Round(lastExpectedRepaymentScheduleDTO.InterestPayment, 2);
                // The expected balance is rounded to whole units, while the payment parts keep two
                // decimals.
                loanArrearsPositionDTO.ExpectedLoanBalance = Math.Round(lastExpectedRepaymentScheduleDTO.EndingBalance, 0);
                // With a non-zero rounding type a negative expected balance is clamped to zero
                // before it is compared; with rounding type zero a negative value is kept.
                if (loanCaseSummaryDTO.LoanRegistrationRoundingType != 0)
                {
                    if (loanArrearsPositionDTO.ExpectedLoanBalance < (decimal)0.0)
                        loanArrearsPositionDTO.ExpectedLoanBalance = Math.Max((decimal)0.0, (decimal)loanArrearsPositionDTO.ExpectedLoanBalance);
                }

                // The account owes more than the schedule expects at this point, so it is either
                // in arrears or, when the stored balance has the opposite sign, prepaid.
                if (cashBalanceSL > loanArrearsPositionDTO.ExpectedLoanBalance)
                {
                    // A positive PrincipalBalance (its negation is below zero) is treated as a
                    // credit position: the whole excess over the expected balance is recorded as
                    // prepaid and no default date is kept.
                    if (customerAccountDTO.PrincipalBalance * -1 < 0)
                    {
                        loanArrearsPositionDTO.PrepaidAmount = cashBalanceSL - (decimal)loanArrearsPositionDTO.ExpectedLoanBalance;
                        loanArrearsPositionDTO.DefaultTimeline = 0;
                        loanArrearsPositionDTO.DefaultDate = default(DateTime?);
                    }
                    else
                    {
                        // The linked copy lets the loop reach a row's neighbours; Find locates the
                        // current row in this copy to obtain its Previous and Next nodes.
                        var loanRepaymentScheduleDTOs = new LinkedList<AmortizationTableEntry>(repaymentScheduleDTOs);
                        AmortizationTableEntry defaultRepaymentScheduleDTO = null;
                        // Walks forward to the first row whose rounded ending balance has fallen
                        // to or below the outstanding balance, the first instalment the actual
                        // balance has not kept up with; ending balances 10,000, 8,000, 6,000 and
                        // 4,000 with 7,000 outstanding select the 6,000 row.
                        foreach (var loanRepaymentScheduleDTO in repaymentScheduleDTOs)
                        {
                            if (Math.Round(loanRepaymentScheduleDTO.EndingBalance, 0) <= cashBalanceSL)
                            {
                                // On an exact match the balance sits exactly on this row; with
                                // rebased due dates the following row becomes the default point,
                                // otherwise this row.
                                if (Math.Round(loanRepaymentScheduleDTO.EndingBalance, 0) == cashBalanceSL)
                                {
                                    if (loanCaseSummaryDTO.LoanRegistrationRebasePaymentDueDate)
                                    {
                                        defaultRepaymentScheduleDTO = loanRepaymentScheduleDTOs.Find(loanRepaymentScheduleDTO).Next.Value;
                                        break;
                                    }
                                    defaultRepaymentScheduleDTO = loanRepaymentScheduleDTO;
                                    break;
                                }
                                // Without an exact match the previous row is used if its rounded
                                // ending balance also lies within the outstanding balance,
                                // otherwise the matched row itself.
                                var loanRepaymentScheduleNode = loanRepaymentScheduleDTOs.Find(loanRepaymentScheduleDTO).Previous;
                                if (loanRepaymentScheduleNode != null && Math.Round(loanRepaymentScheduleNode.Value.EndingBalance, 0) <= cashBalanceSL)
                                {
                                    defaultRepaymentScheduleDTO = loanRepaymentScheduleNode.Value;
                                    break;
                                }
                                defaultRepaymentScheduleDTO = loanRepaymentScheduleDTO;
                                break;
                            }
                        }
                        // When no row's ending balance reaches down to the outstanding balance
                        // nothing is selected, and the default fields stay unset.
                        if (defaultRepaymentScheduleDTO != null)
                        {
                            // DefaultDate is the due date of the selected row and is cleared again
                            // on the branches that find no arrears.
                            loanArrearsPositionDTO.DefaultDate = defaultRepaymentScheduleDTO.DueDate;
                            // The selected instalment falls due on or after the classification
                            // date; the day count from the classification date back to that due
                            // date is zero or negative here.
                            if (defaultRepaymentScheduleDTO.DueDate > loanClassificationDate || defaultRepaymentScheduleDTO.DueDate.Date == loanClassificationDate.Date)
                            {
                                if (cashBalanceSL > loanArrearsPositionDTO.ExpectedLoanBalance)
                                {
                                    // Expected minus outstanding is negative at this point, for
                                    // example 6,000 - 7,000 = -1,000; the sign is removed after
                                    // the branch.
                                    loanArrearsPositionDTO.DefaultedAmount = (decimal)loanArrearsPositionDTO.ExpectedLoanBalance - cashBalanceSL;
                                    loanArrearsPositionDTO.DefaultTimeline = (int?)loanClassificationDate.Subtract(defaultRepaymentScheduleDTO.DueDate).Days;
                                }
                                else
                                {
                                    loanArrearsPositionDTO.DefaultTimeline = 0;
                                    loanArrearsPositionDTO.DefaultDate = default(DateTime?);
                                }
                            }
                            else if (defaultRepaymentScheduleDTO.DueDate < loanClassificationDate || cashBalanceSL > Math.Round(defaultRepaymentScheduleDTO.EndingBalance, 0))
                            {
                                // The instalment is already overdue, so the day count is positive:
                                // a due date 45 days before classification gives a timeline of 45.
                                loanArrearsPositionDTO.DefaultedAmount = (decimal)loanArrearsPositionDTO.ExpectedLoanBalance - cashBalanceSL;
                                loanArrearsPositionDTO.DefaultTimeline = (int?)loanClassificationDate.Subtract(defaultRepaymentScheduleDTO.DueDate).Days;
                            }
                            else
                            {
                                // The outstanding balance is not above the selected row's rounded
                                // ending balance, so the difference is treated as prepaid and no
                                // default is dated.
                                loanArrearsPositionDTO.PrepaidAmount = cashBalanceSL - (decimal)loanArrearsPositionDTO.ExpectedLoanBalance;
                                loanArrearsPositionDTO.DefaultTimeline = 0;
                                loanArrearsPositionDTO.DefaultDate = default(DateTime?);
                            }
                        }
                    }
                }
                else
                {
                    // The outstanding balance is at or below the expected balance, so the gap
                    // counts as prepaid: expected 8,000 and outstanding 7,500 give 500.
                    loanArrearsPositionDTO.PrepaidAmount = (decimal)loanArrearsPositionDTO.ExpectedLoanBalance - cashBalanceSL;
                    loanArrearsPositionDTO.DefaultTimeline = 0;
                    loanArrearsPositionDTO.DefaultDate = default(DateTime?);
                }
            }
            else
            {
                // No instalment is due yet; if the first row falls on or after the classification
                // date, the expected balance is its rounded starting balance and any shortfall
                // from it counts as prepayment with a zero timeline.
                var firstExpectedPaymentScheduleDTO = repaymentScheduleDTOs.FirstOrDefault();
                if (firstExpectedPaymentScheduleDTO != null && firstExpectedPaymentScheduleDTO.DueDate >= loanClassificationDate)
                {
                    loanArrearsPositionDTO.ExpectedPaymentDueDate = firstExpectedPaymentScheduleDTO.DueDate;
                    loanArrearsPositionDTO.ExpectedLoanBalance = Math.Round(firstExpectedPaymentScheduleDTO.StartingBalance, 0);
                    // Starting balance 105,000 and outstanding 104,000 give a prepaid amount of
                    // 1,000.
                    loanArrearsPositionDTO.PrepaidAmount = (decimal)loanArrearsPositionDTO.ExpectedLoanBalance - cashBalanceSL;
                    loanArrearsPositionDTO.DefaultTimeline = 0;
                }
            }

            // The expected balance is negated for output, so 8,000 is stored as -8,000.
            if (loanArrearsPositionDTO.ExpectedLoanBalance != null)
                loanArrearsPositionDTO.ExpectedLoanBalance = (decimal)loanArrearsPositionDTO.ExpectedLoanBalance * -1;

            // DefaultedAmount is set only on the default branches, so accounts that are prepaid or
            // current skip these adjustments.
            if (loanArrearsPositionDTO.DefaultedAmount != null)
            {
                // The raw difference is negative, so Abs turns -1,000 into 1,000.
                loanArrearsPositionDTO.DefaultedAmount = Math.Abs((decimal)loanArrearsPositionDTO.DefaultedAmount);

                // A positive arrears amount with a timeline of exactly zero, as on the due date
                // itself, is moved to one day; negative timelines are left as they are.
                if (loanArrearsPositionDTO.DefaultedAmount > (decimal)0.0M)
                {
                    if (loanArrearsPositionDTO.DefaultTimeline != null)
                    {
                        if (loanArrearsPositionDTO.DefaultTimeline.Value == 0)
                            loanArrearsPositionDTO.DefaultTimeline = 1;
                    }
                }

                // Arrears at or below the mode's negligible balance are treated as current: with a
                // negligible balance of 50 and arrears of 30 the timeline is reset to zero while
                // the amount 30 is kept.
                if (loanArrearsPositionDTO.DefaultedAmount <= riskClassificationModeDTO.NegligibleBalance)
                {
                    loanArrearsPositionDTO.DefaultTimeline = 0;
                }
            }

            // Evaluate risk classification
            if (loanArrearsPositionDTO.DefaultTimeline != null)
            {
                // Brackets are inclusive at both limits; SingleOrDefault throws if two brackets
                // cover the same timeline and yields null if none does, in which case the
                // classification fields stay unset.
                var riskClassificationScheduleDTO = riskClassificationScheduleDTOs.Where(x => loanArrearsPositionDTO.DefaultTimeline.Value >= x.DaysPastDueLowerLimit && loanArrearsPositionDTO.DefaultTimeline.Value <= x.DaysPastDueUpperLimit).SingleOrDefault();
                if (riskClassificationScheduleDTO != null)
                {
                    loanArrearsPositionDTO.ClassificationMode = riskClassificationScheduleDTO.RiskClassificationModeDescription;
                    loanArrearsPositionDTO.ClassificationModeNegligibleBalance = riskClassificationScheduleDTO.RiskClassificationModeNegligibleBalance;
                    loanArrearsPositionDTO.Classification = riskClassificationScheduleDTO.Classification;
                    loanArrearsPositionDTO.Provision = riskClassificationScheduleDTO.Provisioning;
                    // Provision is a percentage of the whole outstanding balance, not of the
                    // arrears: 25 percent of 12,000 gives 3,000.
                    loanArrearsPositionDTO.ProvisionAmount = (decimal)(riskClassificationScheduleDTO.Provisioning / 100.0 * (double)cashBalanceSL);
                }
            }

            // Results overwrite the account's Loan* fields, including unset values for figures
            // that were not computed.
            customerAccountDTO.LoanLastPayment = loanArrearsPositionDTO.LastPayment;
            customerAccountDTO.LoanLastPrincipalPayment = loanArrearsPositionDTO.LastPrincipalPayment;
            customerAccountDTO.LoanLastInterestPayment = loanArrearsPositionDTO.LastInterestPayment;
            customerAccountDTO.LoanLastPaymentDueDate = loanArrearsPositionDTO.LastPaymentDueDate;
            customerAccountDTO.LoanExpectedPaymentDueDate = loanArrearsPositionDTO.ExpectedPaymentDueDate;
            customerAccountDTO.LoanPrincipalPaymentExpected = loanArrearsPositionDTO.ExpectedPrincipalPayment;
            customerAccountDTO.LoanInterestPaymentExpected = loanArrearsPositionDTO.ExpectedInterestPayment;
            customerAccountDTO.LoanBalanceExpected = loanArrearsPositionDTO.ExpectedLoanBalance;
            customerAccountDTO.LoanPrepaidAmount = loanArrearsPositionDTO.PrepaidAmount;
            customerAccountDTO.LoanDefaultAmount = loanArrearsPositionDTO.DefaultedAmount;
            customerAccountDTO.LoanDefaultDate = loanArrearsPositionDTO.DefaultDate;
            customerAccountDTO.LoanDefaultTimeline = loanArrearsPositionDTO.DefaultTimeline;
            customerAccountDTO.LoanClassificationMode = loanArrearsPositionDTO.ClassificationMode;
            customerAccountDTO.LoanClassificationModeNegligibleBalance = loanArrearsPositionDTO.ClassificationModeNegligibleBalance;
            customerAccountDTO.LoanClassification = loanArrearsPositionDTO.Classification;
            customerAccountDTO.LoanLossProvisionPercentage = loanArrearsPositionDTO.Provision;
            customerAccountDTO.LoanLossProvisionAmount = loanArrearsPositionDTO.ProvisionAmount;
            // The classification date is recorded even when no bracket matched.
            customerAccountDTO.LoanClassificationDate = loanClassificationDate;
            customerAccountDTO.LoanTotalPrincipalPayment = loanArrearsPositionDTO.TotalPrincipalPayment;
            customerAccountDTO.LoanTotalInterestPayment = loanArrearsPositionDTO.TotalInterestPayment;

            // EvaluateCustomerEmployerLoanCaseInterestArrears
            if (customerAccountDTO.LoanDefaultAmount != null)
            {
                if (customerAccountDTO.LoanDefaultAmount > (decimal)0.0M)
                {
                    if (customerAccountDTO.LoanExpectedPaymentDueDate != null)
                    {
                        if (customerAccountDTO.LoanExpectedPaymentDueDate.Value < DateTime.Now)
                        {
                            // Reads the interest book balance as of now; the next line turns a
                            // negative balance into the positive amount owed and anything else
                            // into zero.
                            var bookAmount = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, (int) Infrastructure.Crosscutting.Framework.Utils.MovementCode.InterestBalance, DateTime.Now,
                                serviceHeader, false, 1);

                            bookAmount = (bookAmount * -1) > 0 ? (bookAmount * -1) : (decimal)0.0;

                            // A negative grace period is treated as zero, so the second reading is
                            // never taken before the expected due date.
                            var customerEmployerLoanInterestArrearsGracePeriod = Math.Max(0, customerAccountDTO.CustomerEmployerLoanInterestArrearsGracePeriod);

                            var bookDate = customerAccountDTO.LoanExpectedPaymentDueDate.Value.AddDays(customerEmployerLoanInterestArrearsGracePeriod);
                            // The second reading is taken at the expected due date plus the grace
                            // period.
                            var bookAmountAtDueDate = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccountDTO, (int) Infrastructure.Crosscutting.Framework.Utils.MovementCode.InterestBalance, bookDate,
                                serviceHeader, false, 1);

                            bookAmountAtDueDate = (bookAmountAtDueDate * -1) > 0 ? (bookAmountAtDueDate * -1) : (decimal)0.0;

                            // The smaller figure counts only interest that was owed at the due
                            // date plus grace and is still owed now: 900 owed now and 600 owed
                            // then give 600.
                            customerAccountDTO.InterestDefaultAmount = Math.Min(bookAmount, bookAmountAtDueDate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the Schedule* fields of standingOrderDTO as of classificationDate.
        /// arrearsEvaluationContext is compared with master standing order type codes and only
        /// decides whether monthly due dates move to month end. Risk classification and interest
        /// arrears are evaluated only when the beneficiary has the lending product code, and
        /// ripeness for execution is decided last.
        /// </summary>
        public void EvaluateStandingOrderArrearsPosition(StandingOrderDTO standingOrderDTO, DateTime classificationDate, ServiceHeader serviceHeader, int arrearsEvaluationContext)
        {
            if (standingOrderDTO == null)
                return;

            // These stay null unless the beneficiary is a lending product with a cached current
            // mode; the later steps check for null before using them.
            RiskClassificationModeDTO riskClassificationModeDTO = null;
            List<RiskClassificationScheduleDTO> riskClassificationScheduleDTOs = null;
            var standingOrderArrearsPositionDTO = new StandingOrderArrearsPositionDTO();

            // Must run before cashBalanceSL is computed, because building the schedule also writes
            // ScheduleCurrentBalance and ScheduleStartingBalance onto standingOrderDTO.
            var standingOrderRecurringPaymentDTOs = BuildStandingOrderRecurringPayments(standingOrderDTO, serviceHeader);

            // Magnitude of the current balance: -7,000 and 7,000 both give 7,000.
            var cashBalanceSL = (standingOrderDTO.ScheduleCurrentBalance * -1) > 0 ? (standingOrderDTO.ScheduleCurrentBalance * -1) : standingOrderDTO.ScheduleCurrentBalance;

            if (standingOrderRecurringPaymentDTOs.Count != 0)
            {
                // Truncation and the negligible balance apply only to lending beneficiaries;
                // savings and account balances keep their decimals.
                if (standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.LendingProduct }))
                {
                    riskClassificationModeDTO = _riskClassificationModeAppService.FindCachedCurrentRiskClassificationMode(serviceHeader);
                    if (riskClassificationModeDTO != null)
                    {
                        riskClassificationScheduleDTOs = _riskClassificationModeAppService.FindCachedRiskClassificationSchedules(riskClassificationModeDTO.Id, serviceHeader);
                        if (riskClassificationModeDTO.TruncateDecimals)
                            cashBalanceSL = Math.Truncate(cashBalanceSL);
                        // The mode's negligible balance is also copied onto the order so it
                        // travels with the schedule figures.
                        standingOrderDTO.ScheduleRiskClassificationModeNegligibleBalance = riskClassificationModeDTO.NegligibleBalance;
                    }
                }

                // For monthly orders evaluated in the savings or account context, each due date is
                // moved to the last day of its month; the rows are changed in place, so the
                // last-payment and expected-row lookups below see the adjusted dates.
                if (standingOrderDTO.ScheduleFrequency.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.PaymentFrequencyPerYear.Monthly }))
                {
                    if (arrearsEvaluationContext.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.MasterStandingOrderTypeCode.Savings, (int)Infrastructure.Crosscutting.Framework.Utils.MasterStandingOrderTypeCode.Account }))
                    {
                        foreach (var standingOrderRecurringPaymentDTO in standingOrderRecurringPaymentDTOs)
                        {
                            standingOrderRecurringPaymentDTO.DueDate = UberUtil.GetLastDayOfMonth(standingOrderRecurringPaymentDTO.DueDate);
                        }
                    }
                }

                // The final row gives the last scheduled payment and its due date, independent of
                // the classification date.
                var lastStandingOrderRecurringPaymentDTO = standingOrderRecurringPaymentDTOs.LastOrDefault();
                if (lastStandingOrderRecurringPaymentDTO != null)
                {
                    standingOrderArrearsPositionDTO.LastPayment = lastStandingOrderRecurringPaymentDTO.Payment;
                    standingOrderArrearsPositionDTO.LastPaymentDueDate = lastStandingOrderRecurringPaymentDTO.DueDate;
                }
            }

            // Most recent row due on or before the classification date; with no rows at all this
            // is null and only the else branch below can run.
            var standingOrderRecurringPaymentDTO2 = standingOrderRecurringPaymentDTOs.Where(x => x.DueDate <= classificationDate).TakeLast(1).FirstOrDefault();

            if (standingOrderRecurringPaymentDTO2 != null)
            {
                standingOrderArrearsPositionDTO.ExpectedPaymentDueDate = standingOrderRecurringPaymentDTO2.DueDate;
                standingOrderArrearsPositionDTO.ExpectedPrincipalPayment = Math.Round(standingOrderRecurringPaymentDTO2.PrincipalPayment, 2);
                standingOrderArrearsPositionDTO.ExpectedInterestPayment = Math.Round(standingOrderRecurringPaymentDTO2.InterestPayment, 2);
                // The expected balance is rounded to whole units, and for non-zero rounding types
                // a negative value is clamped to zero.
                standingOrderArrearsPositionDTO.ExpectedBalance = Math.Round(standingOrderRecurringPaymentDTO2.EndingBalance, 0);
                if (standingOrderDTO.BeneficiaryProductRoundingType != 0)
                {
                    if (standingOrderArrearsPositionDTO.ExpectedBalance < (decimal)0.0)
                        standingOrderArrearsPositionDTO.ExpectedBalance = Math.Max((decimal)0.0, (decimal)standingOrderArrearsPositionDTO.ExpectedBalance);
                }
                // The product code chooses the direction of the search: the lending branch looks
                // for balances at or below the outstanding figure, the savings and account branch
                // for balances at or above it, and other product codes leave the arrears fields
                // unset.
                switch (standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode)
                {
                    case (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.LendingProduct:
                        {
                            // Same comparison as the loan evaluation: owing more than the expected
                            // balance means arrears, unless the stored balance is a credit.
                            if (cashBalanceSL > standingOrderArrearsPositionDTO.ExpectedBalance)
                            {
                                // A positive ScheduleCurrentBalance is a credit position, so the
                                // excess is recorded as prepaid and no default is dated.
                                if (standingOrderDTO.ScheduleCurrentBalance * -1 < 0)
                                {
                                    standingOrderArrearsPositionDTO.PrepaidAmount = cashBalanceSL - (decimal)standingOrderArrearsPositionDTO.ExpectedBalance;
                                    standingOrderArrearsPositionDTO.DefaultTimeline = 0;
                                    standingOrderArrearsPositionDTO.DefaultDate = default(DateTime?);
                                }
                                else
                                {
                                    var lStandingOrderRecurringPaymentDTOs = new LinkedList<StandingOrderRecurringPaymentDTO>(standingOrderRecurringPaymentDTOs);
                                    StandingOrderRecurringPaymentDTO defaultStandingOrderRecurringPaymentDTO = null;
                                    // Finds the first row whose rounded ending balance has dropped
                                    // to or below the outstanding balance, exactly as the loan
                                    // evaluation does.
                                    foreach (var standingOrderRecurringPaymentDTO in standingOrderRecurringPaymentDTOs)
                                    {
                                        if (Math.Round(standingOrderRecurringPaymentDTO.EndingBalance, 0) <= cashBalanceSL)
                                        {
                                            // An exact match uses the following row when due dates
                                            // are rebased, otherwise the matched row.
                                            if (Math.Round(standingOrderRecurringPaymentDTO.EndingBalance, 0) == cashBalanceSL)
                                            {
                                                if (standingOrderDTO.ScheduleRebaseDueDate)
                                                {
                                                    defaultStandingOrderRecurringPaymentDTO = lStandingOrderRecurringPaymentDTOs.Find(standingOrderRecurringPaymentDTO).Next.Value;
                                                    break;
                                                }

                                                defaultStandingOrderRecurringPaymentDTO = standingOrderRecurringPaymentDTO;
                                                break;
                                            }
                                            // Without an exact match the previous row is used if
                                            // its balance also lies within the outstanding figure,
                                            // otherwise the matched row.
                                            var lStandingOrderRecurringPaymentNode = lStandingOrderRecurringPaymentDTOs.Find(standingOrderRecurringPaymentDTO).Previous;
                                            if ((lStandingOrderRecurringPaymentNode != null) && Math.Round(lStandingOrderRecurringPaymentNode.Value.EndingBalance, 0) <= cashBalanceSL)
                                            {
                                                defaultStandingOrderRecurringPaymentDTO = lStandingOrderRecurringPaymentNode.Value;
                                                break;
                                            }

                                            defaultStandingOrderRecurringPaymentDTO = standingOrderRecurringPaymentDTO;
                                            break;
                                        }
                                    }
                                    if (defaultStandingOrderRecurringPaymentDTO != null)
                                    {
                                        standingOrderArrearsPositionDTO.DefaultDate = defaultStandingOrderRecurringPaymentDTO.DueDate;
                                        // A selected row due on or after the classification date
                                        // yields a zero or negative day count; an earlier one
                                        // yields the number of days overdue.
                                        if (defaultStandingOrderRecurringPaymentDTO.DueDate > classificationDate || defaultStandingOrderRecurringPaymentDTO.DueDate.Date == classificationDate.Date)
                                        {
                                            if (cashBalanceSL > standingOrderArrearsPositionDTO.ExpectedBalance)
                                            {
                                                standingOrderArrearsPositionDTO.DefaultedAmount = (decimal)standingOrderArrearsPositionDTO.ExpectedBalance - cashBalanceSL;
                                                standingOrderArrearsPositionDTO.DefaultTimeline = (int?)classificationDate.Subtract(defaultStandingOrderRecurringPaymentDTO.DueDate).Days;
                                            }
                                            else
                                            {
                                                standingOrderArrearsPositionDTO.DefaultTimeline = 0;
                                                standingOrderArrearsPositionDTO.DefaultDate = default(DateTime?);
                                            }
                                        }
                                        else if (defaultStandingOrderRecurringPaymentDTO.DueDate < classificationDate || cashBalanceSL > Math.Round(defaultStandingOrderRecurringPaymentDTO.EndingBalance, 0))
                                        {
                                            standingOrderArrearsPositionDTO.DefaultedAmount = (decimal)standingOrderArrearsPositionDTO.ExpectedBalance - cashBalanceSL;
                                            standingOrderArrearsPositionDTO.DefaultTimeline = (int?)classificationDate.Subtract(defaultStandingOrderRecurringPaymentDTO.DueDate).Days;
                                        }
                                        else
                                        {
                                            standingOrderArrearsPositionDTO.PrepaidAmount = cashBalanceSL - (decimal)standingOrderArrearsPositionDTO.ExpectedBalance;
                                            standingOrderArrearsPositionDTO.DefaultTimeline = 0;
                                            standingOrderArrearsPositionDTO.DefaultDate = default(DateTime?);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Outstanding balance at or below the expected balance: the gap is
                                // prepaid, for example 8,000 expected and 7,500 outstanding give
                                // 500.
                                standingOrderArrearsPositionDTO.PrepaidAmount = (decimal)standingOrderArrearsPositionDTO.ExpectedBalance - cashBalanceSL;
                                standingOrderArrearsPositionDTO.DefaultTimeline = 0;
                                standingOrderArrearsPositionDTO.DefaultDate = default(DateTime?);
                            }
                            break;
                        }
                    case (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.SavingsProduct:
                    case (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.AccountProduct:
                        {
                            // A savings or account beneficiary is behind when its current balance
                            // is below the target balance for the period.
                            if (cashBalanceSL < standingOrderArrearsPositionDTO.ExpectedBalance)
                            {
                                var lStandingOrderRecurringPaymentDTOs = new LinkedList<StandingOrderRecurringPaymentDTO>(standingOrderRecurringPaymentDTOs);
                                StandingOrderRecurringPaymentDTO defaultStandingOrderRecurringPaymentDTO = null;
                                // Finds the first row whose rounded target balance has reached or
                                // passed the current balance: targets 1,500, 2,000 and 2,500 with
                                // a current balance of 1,800 select the 2,000 row.
                                foreach (var standingOrderRecurringPaymentDTO in standingOrderRecurringPaymentDTOs)
                                {
                                    if (Math.Round(standingOrderRecurringPaymentDTO.EndingBalance, 0) >= cashBalanceSL)
                                    {
                                        // An exact match uses the following row when due dates are
                                        // rebased, otherwise the matched row.
                                        if (Math.Round(standingOrderRecurringPaymentDTO.EndingBalance, 0) == cashBalanceSL)
                                        {
                                            if (standingOrderDTO.ScheduleRebaseDueDate)
                                            {
                                                defaultStandingOrderRecurringPaymentDTO = lStandingOrderRecurringPaymentDTOs.Find(standingOrderRecurringPaymentDTO).Next.Value;
                                                break;
                                            }
                                            defaultStandingOrderRecurringPaymentDTO = standingOrderRecurringPaymentDTO;
                                            break;
                                        }
                                        // Without an exact match the previous row is used if its
                                        // target also lies at or above the current balance,
                                        // otherwise the matched row.
                                        var lStandingOrderRecurringPaymentNode = lStandingOrderRecurringPaymentDTOs.Find(standingOrderRecurringPaymentDTO).Previous;

                                        if ((lStandingOrderRecurringPaymentNode != null) && Math.Round(lStandingOrderRecurringPaymentNode.Value.EndingBalance, 0) >= cashBalanceSL)
                                        {
                                            defaultStandingOrderRecurringPaymentDTO = lStandingOrderRecurringPaymentNode.Value;
                                            break;
                                        }

                                        defaultStandingOrderRecurringPaymentDTO = standingOrderRecurringPaymentDTO;
                                        break;
                                    }
                                }
                                if (defaultStandingOrderRecurringPaymentDTO != null)
                                {
                                    standingOrderArrearsPositionDTO.DefaultDate = defaultStandingOrderRecurringPaymentDTO.DueDate;
                                    // Within this branch the current balance is below the target,
                                    // so a row due on or after the classification date takes the
                                    // else path below: timeline zero and no default date.
                                    if (defaultStandingOrderRecurringPaymentDTO.DueDate > classificationDate || defaultStandingOrderRecurringPaymentDTO.DueDate.Date == classificationDate.Date)
                                    {
                                        if (cashBalanceSL > standingOrderArrearsPositionDTO.ExpectedBalance)
                                        {
                                            standingOrderArrearsPositionDTO.DefaultedAmount = (decimal)standingOrderArrearsPositionDTO.ExpectedBalance - cashBalanceSL;
                                            standingOrderArrearsPositionDTO.DefaultTimeline = (int?)classificationDate.Subtract(defaultStandingOrderRecurringPaymentDTO.DueDate).Days;
                                        }
                                        else
                                        {
                                            standingOrderArrearsPositionDTO.DefaultTimeline = 0;
                                            standingOrderArrearsPositionDTO.DefaultDate = default(DateTime?);
                                        }
                                    }
                                    else if (defaultStandingOrderRecurringPaymentDTO.DueDate < classificationDate || cashBalanceSL < Math.Round(defaultStandingOrderRecurringPaymentDTO.EndingBalance, 0))
                                    {
                                        // An overdue target gives a defaulted amount of target
                                        // minus current balance, for example 2,000 - 1,800 = 200,
                                        // with days counted from the due date to the
                                        // classification date.
                                        standingOrderArrearsPositionDTO.DefaultedAmount = (decimal)standingOrderArrearsPositionDTO.ExpectedBalance - cashBalanceSL;
                                        standingOrderArrearsPositionDTO.DefaultTimeline = (int?)classificationDate.Subtract(defaultStandingOrderRecurringPaymentDTO.DueDate).Days;
                                    }
                                    else
                                    {
                                        standingOrderArrearsPositionDTO.PrepaidAmount = cashBalanceSL - (decimal)standingOrderArrearsPositionDTO.ExpectedBalance;
                                        standingOrderArrearsPositionDTO.DefaultTimeline = 0;
                                        standingOrderArrearsPositionDTO.DefaultDate = default(DateTime?);
                                    }
                                }
                            }
                            else
                            {
                                // A current balance at or above the target is a surplus recorded
                                // as prepaid: 2,600 against a target of 2,500 gives 100.
                                standingOrderArrearsPositionDTO.PrepaidAmount = cashBalanceSL - (decimal)standingOrderArrearsPositionDTO.ExpectedBalance;
                                standingOrderArrearsPositionDTO.DefaultTimeline = 0;
                                standingOrderArrearsPositionDTO.DefaultDate = default(DateTime?);
                            }
                            break;
                        }
                }
            }
            else
            {
                // Nothing is due yet; if the first row falls on or after the classification date,
                // its rounded starting balance becomes the expected balance.
                var firstStandingOrderRecurringPaymentDTO = standingOrderRecurringPaymentDTOs.FirstOrDefault();
                if (firstStandingOrderRecurringPaymentDTO != null && firstStandingOrderRecurringPaymentDTO.DueDate >= classificationDate)
                {
                    standingOrderArrearsPositionDTO.ExpectedPaymentDueDate = firstStandingOrderRecurringPaymentDTO.DueDate;
                    standingOrderArrearsPositionDTO.ExpectedBalance = Math.Round(firstStandingOrderRecurringPaymentDTO.StartingBalance, 0);
                    // The prepaid difference is taken in the direction of the product: current
                    // minus expected for savings and account, expected minus current for loans.
                    standingOrderArrearsPositionDTO.PrepaidAmount = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.SavingsProduct, (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.AccountProduct }) ? cashBalanceSL - (decimal)standingOrderArrearsPositionDTO.ExpectedBalance : (decimal)standingOrderArrearsPositionDTO.ExpectedBalance - cashBalanceSL;
                    standingOrderArrearsPositionDTO.DefaultTimeline = 0;
                }
            }

            // Only lending expected balances are negated for output; savings and account targets
            // keep their sign.
            if (standingOrderArrearsPositionDTO.ExpectedBalance != null)
                standingOrderArrearsPositionDTO.ExpectedBalance = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.LendingProduct }) ? (decimal)standingOrderArrearsPositionDTO.ExpectedBalance * -1 : (decimal)standingOrderArrearsPositionDTO.ExpectedBalance;

            if (standingOrderArrearsPositionDTO.DefaultedAmount != null)
            {
                // The raw difference can be negative, so the stored defaulted amount is always its
                // magnitude.
                standingOrderArrearsPositionDTO.DefaultedAmount = Math.Abs((decimal)standingOrderArrearsPositionDTO.DefaultedAmount);
                if (standingOrderArrearsPositionDTO.DefaultedAmount > (decimal)0.0M)
                {
                    // A positive arrears amount with a timeline of exactly zero is moved to one
                    // day; negative timelines are left as they are.
                    if (standingOrderArrearsPositionDTO.DefaultTimeline != null)
                    {
                        if (standingOrderArrearsPositionDTO.DefaultTimeline.Value == 0)
                            standingOrderArrearsPositionDTO.DefaultTimeline = 1;
                    }
                }

                // The negligible-balance reset applies only to lending beneficiaries whose mode
                // was found, so savings arrears keep their timeline however small the amount.
                if (standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.LendingProduct }))
                    if (riskClassificationModeDTO != null)
                        if (standingOrderArrearsPositionDTO.DefaultedAmount <= riskClassificationModeDTO.NegligibleBalance)
                            standingOrderArrearsPositionDTO.DefaultTimeline = 0;
            }

            // Results overwrite the order's Schedule* fields, including unset values for figures
            // that were not computed.
            standingOrderDTO.ScheduleLastPayment = standingOrderArrearsPositionDTO.LastPayment;
            standingOrderDTO.ScheduleLastPaymentDueDate = standingOrderArrearsPositionDTO.LastPaymentDueDate;
            standingOrderDTO.ScheduleExpectedPaymentDueDate = standingOrderArrearsPositionDTO.ExpectedPaymentDueDate;
            standingOrderDTO.ScheduleExpectedPrincipalPayment = standingOrderArrearsPositionDTO.ExpectedPrincipalPayment;
            standingOrderDTO.ScheduleExpectedInterestPayment = standingOrderArrearsPositionDTO.ExpectedInterestPayment;
            standingOrderDTO.ScheduleExpectedBalance = standingOrderArrearsPositionDTO.ExpectedBalance;
            standingOrderDTO.SchedulePrepaidAmount = standingOrderArrearsPositionDTO.PrepaidAmount;
            standingOrderDTO.ScheduleDefaultedAmount = standingOrderArrearsPositionDTO.DefaultedAmount;
            standingOrderDTO.ScheduleDefaultDate = standingOrderArrearsPositionDTO.DefaultDate;
            standingOrderDTO.ScheduleDefaultTimeline = standingOrderArrearsPositionDTO.DefaultTimeline;
            standingOrderDTO.ScheduleClassificationDate = classificationDate;

            // Classification runs only for lending orders that have a timeline; the finally block
            // copies the risk fields onto the order even if SingleOrDefault throws on overlapping
            // brackets, and that exception still propagates.
            if (standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.LendingProduct }))
            {
                if (standingOrderArrearsPositionDTO.DefaultTimeline != null)
                {
                    try
                    {
                        if (riskClassificationScheduleDTOs != null && riskClassificationScheduleDTOs.Any())
                        {
                            // Brackets are inclusive at both limits; with no matching bracket the
                            // risk fields stay unset.
                            var riskClassificationScheduleDTO = riskClassificationScheduleDTOs.Where(x => standingOrderArrearsPositionDTO.DefaultTimeline.Value >= x.DaysPastDueLowerLimit && standingOrderArrearsPositionDTO.DefaultTimeline.Value <= x.DaysPastDueUpperLimit).SingleOrDefault();
                            if (riskClassificationScheduleDTO != null)
                            {
                                standingOrderArrearsPositionDTO.RiskClassificationMode = riskClassificationScheduleDTO.RiskClassificationModeDescription;
                                standingOrderArrearsPositionDTO.RiskClassification = riskClassificationScheduleDTO.Classification;
                                standingOrderArrearsPositionDTO.RiskProvisioningPercentage = riskClassificationScheduleDTO.Provisioning;
                                // Provision is a percentage of the whole outstanding balance, not
                                // of the arrears: 10 percent of 7,000 gives 700.
                                standingOrderArrearsPositionDTO.RiskProvisioningAmount = (decimal)(riskClassificationScheduleDTO.Provisioning / 100.0 * (double)cashBalanceSL);
                            }
                        }
                    }
                    finally
                    {
                        standingOrderDTO.ScheduleRiskClassificationMode = standingOrderArrearsPositionDTO.RiskClassificationMode;
                        standingOrderDTO.ScheduleRiskClassification = standingOrderArrearsPositionDTO.RiskClassification;
                        standingOrderDTO.ScheduleRiskProvisioningPercentage = standingOrderArrearsPositionDTO.RiskProvisioningPercentage;
                        standingOrderDTO.ScheduleRiskProvisioningAmount = standingOrderArrearsPositionDTO.RiskProvisioningAmount;
                    }
                }
            }

            //EvaluateStandingOrderCustomerEmployerLoanCaseInterestArrears
            if (standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.LendingProduct }))
            {
                // Interest arrears need a positive defaulted amount and an expected due date
                // already in the past; otherwise ScheduleInterestDefaultedAmount keeps its prior
                // value.
                if (standingOrderDTO.ScheduleDefaultedAmount != null)
                {
                    if (standingOrderDTO.ScheduleDefaultedAmount > (decimal)0.0M)
                    {
                        if (standingOrderDTO.ScheduleExpectedPaymentDueDate != null)
                        {
                            if (standingOrderDTO.ScheduleExpectedPaymentDueDate.Value < DateTime.Now)
                            {
                                // A temporary account built from the beneficiary fields gives
                                // FetchCustomerAccountBalances the product code it switches on and
                                // the identifiers it queries with.
                                var customerAccountDTO = new CustomerAccountDTO()
                                {
                                    Id = standingOrderDTO.BeneficiaryCustomerAccountId,
                                    CustomerAccountTypeProductCode = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode,
                                    CustomerAccountTypeTargetProductId = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeTargetProductId,
                                    CustomerAccountTypeTargetProductCode = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeTargetProductCode,
                                    CustomerAccountTypeSequenceNumber = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeSequenceNumber,
                                };

                                // Balances as of now; for a lending product code this fills
                                // InterestBalance along with the principal and penalty balances.
                                FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { customerAccountDTO }, serviceHeader, DateTime.Now);

                                var bookAmount = customerAccountDTO.InterestBalance;
                                // A negative interest balance becomes the positive amount owed;
                                // zero or a credit becomes zero.
                                bookAmount = (bookAmount * -1) > 0 ? (bookAmount * -1) : (decimal)0.0;

                                var customerEmployerLoanInterestArrearsGracePeriod = Math.Max(0, customerAccountDTO.CustomerEmployerLoanInterestArrearsGracePeriod);

                                var bookDate = standingOrderDTO.ScheduleExpectedPaymentDueDate.Value.AddDays(customerEmployerLoanInterestArrearsGracePeriod);

                                // Refetching into the same DTO overwrites the current reading,
                                // which was already captured in bookAmount.
                                FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { customerAccountDTO }, serviceHeader, bookDate);

                                var bookAmountAtDueDate = customerAccountDTO.InterestBalance;
                                bookAmountAtDueDate = (bookAmountAtDueDate * -1) > 0 ? (bookAmountAtDueDate * -1) : (decimal)0.0;

                                // The smaller figure counts only interest owed at the due date
                                // plus grace and still owed now.
                                standingOrderDTO.ScheduleInterestDefaultedAmount = Math.Min(bookAmount, bookAmountAtDueDate);
                            }
                        }
                    }
                }
            }

            // Relies on ScheduleExpectedPaymentDueDate written above, so it must stay the last
            // step.
            standingOrderDTO.ScheduleIsRipeForExecution = EvaluateIsRipeForExecution(standingOrderDTO, serviceHeader);
        }

        /// <summary>
        /// Returns the expected schedule for a standing order's beneficiary account and records
        /// ScheduleStartingBalance and ScheduleCurrentBalance on the order. Lending beneficiaries
        /// get an amortization schedule whose length is the number of PaymentPerPeriod payments
        /// needed to repay the balance; savings and account beneficiaries get a cumulative target
        /// that grows by the fixed charge amount each period. A null order returns an empty list
        /// and sets nothing; another product code, or a lending account without a loan case,
        /// returns an empty list and sets both balances to zero.
        /// </summary>
        public List<StandingOrderRecurringPaymentDTO> BuildStandingOrderRecurringPayments(StandingOrderDTO standingOrderDTO, ServiceHeader serviceHeader)
        {
            var standingOrderRecurringPaymentDTOs = new List<StandingOrderRecurringPaymentDTO>();

            if (standingOrderDTO != null)
            {
                var principalBalance = 0.0;
                var currentBalance = 0.0;
                // The temporary account copies the beneficiary's product and loan case fields so
                // balances can be fetched and the schedule parameters read from one object; its
                // target product rounding type is fixed at zero.
                var customerAccountDTO = new CustomerAccountDTO()
                {
                    Id = standingOrderDTO.BeneficiaryCustomerAccountId,
                    CustomerAccountTypeProductCode = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeProductCode,
                    CustomerAccountTypeTargetProductId = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeTargetProductId,
                    CustomerAccountTypeTargetProductCode = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeTargetProductCode,
                    CustomerAccountTypeTargetProductRoundingType = 0,
                    CustomerAccountTypeSequenceNumber = standingOrderDTO.BeneficiaryCustomerAccountCustomerAccountTypeSequenceNumber,
                    LoanCaseId = standingOrderDTO.BeneficiaryCustomerAccountLoanCaseId,
                    LoanCaseLoanInterestCalculationMode = standingOrderDTO.BeneficiaryCustomerAccountLoanCaseLoanInterestCalculationMode,
                    LoanCaseLoanInterestAnnualPercentageRate = standingOrderDTO.BeneficiaryCustomerAccountLoanCaseLoanInterestAnnualPercentageRate,
                    LoanCaseDisbursedDate = standingOrderDTO.BeneficiaryCustomerAccountLoanCaseDisbursedDate,
                    LoanCaseDisbursedAmount = standingOrderDTO.BeneficiaryCustomerAccountLoanCaseDisbursedAmount,
                    LoanCaseLoanRegistrationRoundingType = standingOrderDTO.BeneficiaryCustomerAccountLoanCaseLoanRegistrationRoundingType,
                    LoanCaseLoanRegistrationGracePeriod = standingOrderDTO.BeneficiaryCustomerAccountLoanCaseLoanRegistrationGracePeriod,
                };

                switch ((ProductCode)customerAccountDTO.CustomerAccountTypeProductCode)
                {
                    case ProductCode.LendingProduct:
                        {
                            if (customerAccountDTO.LoanCaseId != null)
                            {
                                if (customerAccountDTO.LoanCaseId.Value != Guid.Empty)
                                {
                                    // With ScheduleUseStartDate the schedule starts from the
                                    // balance at DurationStartDate instead of from the
                                    // disbursement.
                                    if (standingOrderDTO.ScheduleUseStartDate)
                                    {
                                        FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { customerAccountDTO }, serviceHeader, standingOrderDTO.DurationStartDate);
                                        // Only a debit (negative) principal balance is kept, still
                                        // negative; a zero or credit balance gives 0.
                                        principalBalance = customerAccountDTO.PrincipalBalance * -1 > 0 ? (double)customerAccountDTO.PrincipalBalance : 0.0;
                                    }
                                    else
                                    {
                                        // Without a start date the negated disbursed amount is
                                        // used, or 0 when no disbursed amount is recorded.
                                        principalBalance = (double)(customerAccountDTO.LoanCaseDisbursedAmount != null ? customerAccountDTO.LoanCaseDisbursedAmount.Value * -1 : 0m);
                                    }

                                    // pv is the magnitude of the starting principal and pmt the
                                    // order's fixed payment per period, the two inputs NPer solves
                                    // with.
                                    var pv = Math.Abs(principalBalance);
                                    var pmt = (double)standingOrderDTO.PaymentPerPeriod;

                                    // The interest calculation mode is read with .Value before the
                                    // try block, so a missing mode throws
                                    // InvalidOperationException here instead of being logged
                                    // below.
                                    switch ((InterestCalculationMode)customerAccountDTO.LoanCaseLoanInterestCalculationMode.Value)
                                    {
                                        // The two no-balloon simple-interest modes pass pv to NPer
                                        // as a negative number and the other modes as positive;
                                        // 50,000 becomes -50,000 only for those two modes.
                                        case InterestCalculationMode.SimpleInterestOnOutstandingPrincipalNoBalloon:
                                        case InterestCalculationMode.SimpleInterestOnOriginalPrincipalNoBalloon:
                                            pv = -pv;
                                            break;
                                        case InterestCalculationMode.SimpleInterestOnOutstandingPrincipleWithBalloon:
                                        case InterestCalculationMode.SimpleInterestOnOriginalPrincipalWithBalloon:
                                        case InterestCalculationMode.ReducingBalanceMethod:
                                            break;
                                    }

                                    try
                                    {
                                        // NPer's result is rounded to a whole number of periods;
                                        // Math.Round on a double uses round-half-to-even, so 11.5
                                        // gives 12 and 12.5 also gives 12.
                                        var nper = Math.Round(_financialsService.NPer(customerAccountDTO.LoanCaseLoanInterestCalculationMode.Value, standingOrderDTO.ScheduleFrequency, customerAccountDTO.LoanCaseLoanInterestAnnualPercentageRate.Value, pmt, pv, (int)customerAccountDTO.LoanCaseLoanRegistrationRoundingType));

                                        // The schedule starts from DurationStartDate with no grace
                                        // when the start date is used, otherwise from the
                                        // disbursement date with the registration grace period; it
                                        // receives -pv, so the principal sign is the opposite of
                                        // the one passed to NPer.
                                        var loanRepaymentScheduleDTO = _financialsService.RepaymentSchedule((int)nper, standingOrderDTO.ScheduleFrequency, standingOrderDTO.ScheduleUseStartDate ? 0 : customerAccountDTO.LoanCaseLoanRegistrationGracePeriod.Value, customerAccountDTO.LoanCaseLoanInterestCalculationMode.Value, customerAccountDTO.LoanCaseLoanInterestAnnualPercentageRate.Value, -pv, (int)customerAccountDTO.LoanCaseLoanRegistrationRoundingType, standingOrderDTO.ScheduleUseStartDate ? (DateTime?)standingOrderDTO.DurationStartDate : (DateTime?)customerAccountDTO.LoanCaseDisbursedDate, standingOrderDTO.ScheduleRebaseDueDate);

                                        if (loanRepaymentScheduleDTO != null && loanRepaymentScheduleDTO.Any())
                                        {
                                            // Each amortization row is copied field for field into
                                            // a recurring payment, so the arrears search sees the
                                            // same periods, dates and balances.
                                            foreach (var rps in loanRepaymentScheduleDTO)
                                            {
                                                standingOrderRecurringPaymentDTOs.Add(new StandingOrderRecurringPaymentDTO()
                                                {
                                                    Period = rps.Period,
                                                    DueDate = rps.DueDate,
                                                    StartingBalance = rps.StartingBalance,
                                                    Payment = rps.Payment,
                                                    InterestPayment = rps.InterestPayment,
                                                    PrincipalPayment = rps.PrincipalPayment,
                                                    EndingBalance = rps.EndingBalance,
                                                });
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure in NPer or RepaymentSchedule is logged with
                                        // its inputs and not rethrown; the current balance below
                                        // is still fetched, so the caller receives the balances
                                        // with whatever rows were added.
                                        _logger.LogError("FullAccountNumber: {0} - NPer (InterestCalculationMode: {1}, PaymentFrequencyPerYear: {2}, APR: {3}, Pmt: {4}, PV: {5}, RoundingType: {6})", ex, standingOrderDTO.BeneficiaryFullAccountNumber, customerAccountDTO.LoanCaseLoanInterestCalculationMode.Value, standingOrderDTO.ScheduleFrequency, customerAccountDTO.LoanCaseLoanInterestAnnualPercentageRate.Value, pmt, pv, customerAccountDTO.CustomerAccountTypeTargetProductRoundingType);
                                    }

                                    // Fetching without a cut-off reads balances as of now, so
                                    // ScheduleCurrentBalance reflects today rather than the start
                                    // date.
                                    FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { customerAccountDTO }, serviceHeader);
                                    currentBalance = (double)customerAccountDTO.PrincipalBalance;
                                }
                            }
                            break;
                        }
                    case ProductCode.SavingsProduct:
                    case ProductCode.AccountProduct:
                        {
                            // Interest stays zero for these products, so each row's Payment equals
                            // its PrincipalPayment.
                            var amount = 0.0;
                            var interest = 0.0;
                            // The start-date balance seeds the first row: the available balance
                            // for savings, the book balance for account products.
                            FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { customerAccountDTO }, serviceHeader, standingOrderDTO.DurationStartDate);
                            principalBalance = customerAccountDTO.CustomerAccountTypeProductCode.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.SavingsProduct }) ? (double)customerAccountDTO.AvailableBalance : (double)customerAccountDTO.BookBalance;
                            FetchCustomerAccountBalances(new List<CustomerAccountDTO>() { customerAccountDTO }, serviceHeader);
                            // The same DTO is refetched as of now, and the reading gives the
                            // current balance the arrears comparison works against.
                            currentBalance = customerAccountDTO.CustomerAccountTypeProductCode.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.ProductCode.SavingsProduct }) ? (double)customerAccountDTO.AvailableBalance : (double)customerAccountDTO.BookBalance;

                            // Only the fixed-amount monthly charge type adds a per-period amount;
                            // any other charge type leaves it at zero, so every row repeats the
                            // starting balance.
                            if (standingOrderDTO.ChargeType.In(new int[] { (int)Infrastructure.Crosscutting.Framework.Utils.StandingOrderChargeType.ChargePerMonthAsFixedAmount }))
                                amount = (double)standingOrderDTO.ChargeFixedAmount;

                            var frequency = standingOrderDTO.ScheduleFrequency;
                            // The first due date is seeded from the frequency, the start date and
                            // the rebase flag; later rows step forward from it.
                            var dd = UberUtil.SeedDueDate(frequency, standingOrderDTO.DurationStartDate, standingOrderDTO.ScheduleRebaseDueDate);
                            var duration = UberUtil.CalculateMonthsBetween(standingOrderDTO.DurationStartDate, standingOrderDTO.DurationEndDate);
                            // A duration shorter than one month is raised to one, so at least one
                            // row is produced.
                            duration = Math.Max(1, duration);
                            // The frequency is used as periods per year: 6 months with a frequency
                            // value of 12 give a term of 6.0, and 1 month with a value of 4 gives
                            // 0.33.
                            var term = (duration / 12.0) * frequency;

                            // The loop runs while i is below the term, so a fractional term rounds
                            // up: a term of 0.33 produces one row and 2.5 produces three.
                            for (int i = 0; i < term; i++)
                            {
                                var period = i + 1;
                                // The first row keeps the seeded due date; each later row advances
                                // it by one frequency step.
                                if (i != 0)
                                {
                                    // Each frequency advances by a fixed calendar step;
                                    // semi-monthly adds 15 days rather than half a month, and a
                                    // frequency not listed leaves the date unchanged.
                                    switch ((PaymentFrequencyPerYear)frequency)
                                    {
                                        case PaymentFrequencyPerYear.Annually:
                                            dd = dd.AddYears(1);
                                            break;
                                        case PaymentFrequencyPerYear.SemiAnnually:
                                            dd = dd.AddMonths(6);
                                            break;
                                        case PaymentFrequencyPerYear.Quarterly:
                                            dd = dd.AddMonths(3);
                                            break;
                                        case PaymentFrequencyPerYear.Tertiary:
                                            dd = dd.AddMonths(4);
                                            break;
                                        case PaymentFrequencyPerYear.Bimonthly:
                                            dd = dd.AddMonths(2);
                                            break;
                                        case PaymentFrequencyPerYear.Monthly:
                                            dd = dd.AddMonths(1);
                                            break;
                                        case PaymentFrequencyPerYear.SemiMonthly:
                                            dd = dd.AddDays(15);
                                            break;
                                        case PaymentFrequencyPerYear.Fortnightly:
                                            dd = dd.AddDays(14);
                                            break;
                                        case PaymentFrequencyPerYear.Weekly:
                                            dd = dd.AddDays(7);
                                            break;
                                        case PaymentFrequencyPerYear.Daily:
                                            dd = dd.AddDays(1);
                                            break;
                                    }
                                }
                                // Targets accumulate: a start balance of 1,000 with a monthly
                                // amount of 500 gives ending balances 1,500, 2,000 and 2,500.
                                var endingBalance = principalBalance + amount;
                                standingOrderRecurringPaymentDTOs.Add(new StandingOrderRecurringPaymentDTO()
                                {
                                    Period = period,
                                    DueDate = dd,
                                    StartingBalance = (decimal)principalBalance,
                                    Payment = (decimal)(amount + interest),
                                    InterestPayment = (decimal)interest,
                                    PrincipalPayment = (decimal)amount,
                                    EndingBalance = (decimal)endingBalance,
                                });
                                // Each row starts from the previous row's ending balance, which is
                                // what makes the schedule cumulative.
                                principalBalance = endingBalance;
                            }
                            break;
                        }
                }

                // After the loop principalBalance holds the last ending balance for savings and
                // account products, the signed start principal for lending, and zero for other
                // product codes.
                standingOrderDTO.ScheduleStartingBalance = (decimal)principalBalance;
                standingOrderDTO.ScheduleCurrentBalance = (decimal)currentBalance;
            }

            return standingOrderRecurringPaymentDTOs;
        }

        /// <summary>
        /// Returns true when the expected due date is today or earlier and no standing order
        /// history is recorded between that date and now. A null order, a missing due date or a
        /// future due date returns false.
        /// </summary>
        private bool EvaluateIsRipeForExecution(StandingOrderDTO standingOrderDTO, ServiceHeader serviceHeader)
        {
            var result = false;
            if (standingOrderDTO != null)
            {
                // Only the date parts are compared, so any time on today's date counts as due
                // today.
                result = standingOrderDTO.ScheduleExpectedPaymentDueDate != null && (DateTime.Compare(standingOrderDTO.ScheduleExpectedPaymentDueDate.Value.Date, DateTime.Today) == 0);
                if (result)
                {
                    using (var DbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly())
                    {
                        // Any history record from the start of the due date up to now means the
                        // order is not ripe.
                        var specification = StandingOrderHistorySpecifications.StandingOrderHistoryWithDateRange(standingOrderDTO.Id, standingOrderDTO.ScheduleExpectedPaymentDueDate.Value.Date, DateTime.Now);
                        var standingOrderHistories = _standingOrderHistoryRepository.AllMatching(specification, serviceHeader);
                        if (standingOrderHistories != null && standingOrderHistories.Any())
                            result = false;
                    }
                }
                else
                {
                    // The due date's midnight is compared with the full current time, so any
                    // earlier day qualifies; today itself is handled by the branch above.
                    if (standingOrderDTO.ScheduleExpectedPaymentDueDate != null && DateTime.Compare(standingOrderDTO.ScheduleExpectedPaymentDueDate.Value.Date, DateTime.Now) < 0)
                    {
                        using (var DbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly())
                        {
                            var specification = StandingOrderHistorySpecifications.StandingOrderHistoryWithDateRange(standingOrderDTO.Id, standingOrderDTO.ScheduleExpectedPaymentDueDate.Value.Date, DateTime.Now);
                            var standingOrderHistories = _standingOrderHistoryRepository.AllMatching(specification, serviceHeader);
                            if (standingOrderHistories != null && standingOrderHistories.Any())
                            {
                                result = false;
                            }
                            else
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// FindLoanCaseSummary
        /// </summary>
        /// <param name="loanCaseId"></param>
        /// <param name="serviceHeader"></param>
        /// <returns></returns>
        private LoanCaseSummaryDTO FindLoanCaseSummary(Guid loanCaseId, ServiceHeader serviceHeader)
        {
            // An empty Guid returns null without querying; otherwise the repository projects the
            // loan case onto LoanCaseSummaryDTO inside a read-only scope that is disposed on
            // return.
            if (loanCaseId != Guid.Empty)
                using (var DbContextReadOnlyScope = _dbContextScopeFactory.CreateReadOnly())
                    return _loanCaseRepository.Get<LoanCaseSummaryDTO>(loanCaseId, serviceHeader);
            return null;
        }

        /// <summary>
        /// Overwrites the balance fields of each account in place, as of cutOffDate or now when it
        /// is null; accounts with other product codes are left untouched, and a null or empty list
        /// does nothing.
        /// </summary>
        private void FetchCustomerAccountBalances(List<CustomerAccountDTO> customerAccounts, ServiceHeader serviceHeader, DateTime? cutOffDate = null)
        {
            if (customerAccounts != null && customerAccounts.Any())
            {
                customerAccounts.ForEach(customerAccount =>
                {
                    switch ((ProductCode)customerAccount.CustomerAccountTypeProductCode)
                    {
                        // Savings accounts get the available balance under the available-balance
                        // availability mode and the book balance from the product balance
                        // movement.
                        case ProductCode.SavingsProduct:
                            {
                                customerAccount.AvailableBalance = _sqlCommandAppService.FindCustomerAccountAvailableBalance(customerAccount, cutOffDate ?? DateTime.Now, serviceHeader, (int)Infrastructure.Crosscutting.Framework.Utils.FundsAvailabilityMode.AvailableBalance);
                                customerAccount.BookBalance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccount, (int)Infrastructure.Crosscutting.Framework.Utils.MovementCode.ProductBalance, cutOffDate ?? DateTime.Now, serviceHeader, false, 2);
                                break;
                            }
                        // Lending accounts get principal, interest and penalty balances
                        // separately; the book balance is their sum, for example -10,000 + -300 +
                        // -50 = -10,350.
                        case ProductCode.LendingProduct:
                            {
                                customerAccount.PrincipalBalance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccount, (int)Infrastructure.Crosscutting.Framework.Utils.MovementCode.ProductBalance, cutOffDate ?? DateTime.Now, serviceHeader, false, 2);
                                customerAccount.InterestBalance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccount, (int)Infrastructure.Crosscutting.Framework.Utils.MovementCode.InterestBalance, cutOffDate ?? DateTime.Now, serviceHeader, false, 2);
                                customerAccount.PenaltyBalance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccount, (int)Infrastructure.Crosscutting.Framework.Utils.MovementCode.PenaltyBalance, cutOffDate ?? DateTime.Now, serviceHeader, false, 2);
                                customerAccount.BookBalance = customerAccount.PrincipalBalance + customerAccount.InterestBalance + customerAccount.PenaltyBalance;
                                break;
                            }
                        // Account products read only the book balance and copy it to the available
                        // balance.
                        case ProductCode.AccountProduct:
                            {
                                customerAccount.BookBalance = _sqlCommandAppService.FindCustomerAccountBookBalance(customerAccount, (int)Infrastructure.Crosscutting.Framework.Utils.MovementCode.ProductBalance, cutOffDate ?? DateTime.Now, serviceHeader, false, 2);
                                customerAccount.AvailableBalance = customerAccount.BookBalance;
                                break;
                            }
                    }
                });
            }
        }
    }
}
