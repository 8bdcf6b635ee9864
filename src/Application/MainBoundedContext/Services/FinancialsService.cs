/*
 * Computes loan and asset-depreciation figures and builds repayment tables for five interest
 * calculation modes. Every loan method turns the annual percentage rate and the term in months
 * into a per-period rate (APR / 100 / frequency) and a period count (term / 12 * frequency). It
 * then uses Microsoft.VisualBasic.Financial for the annuity modes and simple flat formulas for the
 * others. PV finds a principal from a payment: for the ReducingBalance, StraightLine and
 * FixedInterest modes it rebuilds a schedule from that payment and sums its principal parts.
 * EvaluateQualification feeds that principal back through RepaymentSchedule, which picks one of
 * five schedule builders. The builders all step due dates the same way and keep no state between
 * calls.
 */
namespace Application.MainBoundedContext.Services
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Application.MainBoundedContext.DTO;

    using Infrastructure.Crosscutting.Framework.Extensions;
    using Infrastructure.Crosscutting.Framework.Utils;

    using Microsoft.VisualBasic;

    #endregion

    /// <summary>
    /// Has no fields, so calls share nothing and may run in any order.
    /// </summary>
    public class FinancialsService : IFinancialsService
    {
        /// <summary>
        /// Fills in the two results of a wrapper from its two expression strings, each evaluated on
        /// its own by UberUtil.EvaluateMathExpression.
        /// </summary>
        public MathExpressionWrapper EvaluateMathExpression(MathExpressionWrapper wrapper)
        {
            if (wrapper != null)
            {
                if (!string.IsNullOrWhiteSpace(wrapper.ExpressionString1))
                {
                    var res = UberUtil.EvaluateMathExpression(wrapper.ExpressionString1);
                    // A null or NaN evaluation leaves the matching result as it was, so the caller
                    // cannot tell a failed expression from one that was never set.
                    if (res != null && !double.IsNaN((double)res))
                    {
                        wrapper.EvaluatedResult1 = (double)res;
                    }
                }

                if (!string.IsNullOrWhiteSpace(wrapper.ExpressionString2))
                {
                    var res = UberUtil.EvaluateMathExpression(wrapper.ExpressionString2);
                    if (res != null && !double.IsNaN((double)res))
                    {
                        wrapper.EvaluatedResult2 = (double)res;
                    }
                }

                // The same instance that came in is changed in place and returned.
                return wrapper;
            }

            // A null wrapper gives null back, not an empty wrapper.
            return null;
        }

        /// <summary>
        /// Finds the largest principal that the given payment can service under the chosen mode,
        /// then totals the interest and principal of a full schedule for that principal.
        /// </summary>
        public LoanQualificationDTO EvaluateQualification(
            int interestCalculationMode,
            int termInMonths,
            int paymentFrequencyPerYear,
            double APR,
            double Pmt,
            int roundingType)
        {
            // PV is positive in every mode. It is negated here, and the schedule builders take
            // the positive form of any balance anyway.
            var res = this.PV(interestCalculationMode, termInMonths, paymentFrequencyPerYear, APR, Pmt, roundingType);
            // A grace period of zero and no start date make the schedule begin from today's date.
            // The dates play no part in the totals.
            var schedule = this.RepaymentSchedule(
                termInMonths,
                paymentFrequencyPerYear,
                0,
                interestCalculationMode,
                APR,
                -res,
                roundingType);

            // The totals are decimal sums over the schedule's rounded entries. For an unknown mode
            // both PV and the schedule come out empty, so every total is zero.
            var totalInterestPayment = schedule.Sum(x => x.InterestPayment);
            var totalPrincipalPayment = schedule.Sum(x => x.PrincipalPayment);
            var totalLoanAmount = totalInterestPayment + totalPrincipalPayment;

            // The principal is the double from PV converted to decimal, so it is not re-rounded
            // here.
            return new LoanQualificationDTO
                   {
                       LoanPrincipal = (decimal)res,
                       TotalInterestPayment = totalInterestPayment,
                       TotalPrincipalPayment = totalPrincipalPayment,
                       TotalLoanAmount = totalLoanAmount
                   };
        }

        /// <summary>
        /// Future value of a series of end-of-period payments with no starting balance. For
        /// example, APR 12 and frequency 12 give a rate of 0.01 per period.
        /// </summary>
        public double FV(
            int interestCalculationMode,
            int termInMonths,
            int paymentFrequencyPerYear,
            double APR,
            double Pmt,
            int roundingType)
        {
            var newRate = APR / 100 / paymentFrequencyPerYear;
            // A 24-month term at 12 payments a year gives 24 periods. The count can be fractional,
            // for example 6 months at a yearly frequency gives 0.5.
            var newNper = (termInMonths / 12.0) * paymentFrequencyPerYear;

            return Financial.FV(newRate, newNper, Pmt, Due: DueDate.EndOfPeriod);
        }

        /// <summary>
        /// Returns the principal that a per-period payment repays over the term. For an unknown
        /// mode the result stays 0.
        /// </summary>
        public double PV(
            int interestCalculationMode,
            int termInMonths,
            int paymentFrequencyPerYear,
            double APR,
            double Pmt,
            int roundingType)
        {
            double result = 0;
            List<AmortizationTableEntry> schedule;

            switch ((InterestCalculationMode)interestCalculationMode)
            {
                case InterestCalculationMode.ReducingBalance:
                    // Builds a schedule from the payment alone and takes the principal as the sum
                    // of its rounded principal parts. The result can therefore differ by rounding
                    // from the exact inverse of Pmt.
                    schedule = this.ReducingBalanceScheduleGivenPmt(
                        paymentFrequencyPerYear,
                        termInMonths,
                        APR,
                        Pmt,
                        roundingType);
                    // A zero payment makes the K factor NaN, which yields an empty schedule, so
                    // the principal stays 0.
                    if (schedule != null && schedule.Any())
                    {
                        result = (double)schedule.Sum(x => x.PrincipalPayment);
                    }

                    break;
                case InterestCalculationMode.StraightLine:
                    schedule = this.StraightLineScheduleGivenPmt(
                        paymentFrequencyPerYear,
                        termInMonths,
                        APR,
                        Pmt,
                        roundingType);
                    if (schedule != null && schedule.Any())
                    {
                        result = (double)schedule.Sum(x => x.PrincipalPayment);
                    }

                    break;
                case InterestCalculationMode.StraightLineAmortization:
                case InterestCalculationMode.DiminishingBalanceAmortization:
                    // Both amortization modes share the standard annuity formula. They differ only
                    // in how their schedules spread interest.
                    var newRate = APR / 100 / paymentFrequencyPerYear;
                    var newNper = (termInMonths / 12.0) * paymentFrequencyPerYear;

                    // Annuity present value with end-of-period payments, the payments taken as
                    // paid out so that the principal is positive, rounded as the schedules are.
                    result = Financial.PV(newRate, newNper, -Pmt, Due: DueDate.EndOfPeriod).ApplyRounding(roundingType);
                    break;
                case InterestCalculationMode.FixedInterest:
                     // The fixed-interest inverse works in months, not in payment periods. See
                     // FixedInterestScheduleGivenPmt.
                     schedule = this.FixedInterestScheduleGivenPmt(
                        paymentFrequencyPerYear,
                        termInMonths,
                        APR,
                        Pmt,
                        roundingType);
                    if (schedule != null && schedule.Any())
                    {
                        result = (double)schedule.Sum(x => x.PrincipalPayment);
                    }

                    break;
            }

            return result;
        }

        /// <summary>
        /// Gives the per-period payment for a principal. No branch applies roundingType, and an
        /// unknown mode returns 0.
        /// </summary>
        public double Pmt(
            int interestCalculationMode,
            int termInMonths,
            int paymentFrequencyPerYear,
            double APR,
            double PV,
            int roundingType)
        {
            double result = 0;
            var newRate = APR / 100 / paymentFrequencyPerYear;
            var newNper = (termInMonths / 12.0) * paymentFrequencyPerYear;

            switch ((InterestCalculationMode)interestCalculationMode)
            {
                case InterestCalculationMode.ReducingBalance:
                case InterestCalculationMode.StraightLine:
                    // The payment is the first-period figure of a flat principal plus interest on
                    // the full principal. For 12000 at APR 12, monthly, 12 months: 12000/12 +
                    // 12000*0.01 = 1000 + 120 = 1120.
                    var principal = PV / newNper;
                    var interest = PV * newRate;
                    result = principal + interest;
                    break;
                case InterestCalculationMode.StraightLineAmortization:
                case InterestCalculationMode.DiminishingBalanceAmortization:
                    // Financial.Pmt follows the cash-flow sign convention, so a positive principal
                    // gives a negative payment.
                    result = Financial.Pmt(newRate, newNper, PV, Due: DueDate.EndOfPeriod);
                    break;
                case InterestCalculationMode.FixedInterest:
                    // The APR is charged once on the whole principal, whatever the term, and the
                    // total is split over months. For 12000 at 12% over 12 months: (12000 +
                    // 1440)/12 = 1120. Over 24 months it is 13440/24 = 560.
                    result = (PV + (PV * (APR / 100.0))) / termInMonths;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Principal part of payment number Per under the annuity formula. This holds for every
        /// mode, since the mode is not consulted.
        /// </summary>
        public double PPmt(
            int interestCalculationMode,
            int termInMonths,
            int paymentFrequencyPerYear,
            double APR,
            double Per,
            double PV,
            int roundingType)
        {
            var newRate = APR / 100 / paymentFrequencyPerYear;
            var newNper = (termInMonths / 12.0) * paymentFrequencyPerYear;

            return Financial.PPmt(newRate, Per, newNper, PV, Due: DueDate.EndOfPeriod);
        }

        /// <summary>
        /// Interest part of payment number Per under the annuity formula, with the same per-period
        /// rate and count as PPmt.
        /// </summary>
        public double IPmt(
            int interestCalculationMode,
            int termInMonths,
            int paymentFrequencyPerYear,
            double APR,
            double Per,
            double PV,
            int roundingType)
        {
            var newRate = APR / 100 / paymentFrequencyPerYear;
            var newNper = (termInMonths / 12.0) * paymentFrequencyPerYear;

            return Financial.IPmt(newRate, Per, newNper, PV, Due: DueDate.EndOfPeriod);
        }

        /// <summary>
        /// Returns the number of periods needed to repay PV with payment Pmt. There is no term
        /// input, so the count is the result.
        /// </summary>
        public double NPer(
            int interestCalculationMode,
            int paymentFrequencyPerYear,
            double APR,
            double Pmt,
            double PV,
            int roundingType)
        {
            double result = 0;
            var newRate = APR / 100 / paymentFrequencyPerYear;
            switch ((InterestCalculationMode)interestCalculationMode)
            {
                case InterestCalculationMode.StraightLine:
                    // Inverts the flat payment formula. With PV 12000, rate 0.01 and Pmt 1120:
                    // 12000/(1120 - 120) = 12 periods. A payment equal to the first period's
                    // interest divides by zero and gives infinity.
                    var principal0 = PV * newRate;
                    var denominator0 = Pmt - principal0;
                    result = PV / denominator0;
                    break;
                case InterestCalculationMode.ReducingBalance:
                    var principal = PV * newRate;
                    var denominator = Pmt - principal;
                    result = PV / denominator;
                    break;
                case InterestCalculationMode.StraightLineAmortization:
                case InterestCalculationMode.DiminishingBalanceAmortization:
                    // Uses the annuity period count, with the same sign convention as
                    // Financial.NPer.
                    result = Financial.NPer(newRate, Pmt, PV, Due: DueDate.EndOfPeriod);
                    break;
                case InterestCalculationMode.FixedInterest:
                    // Inverts the fixed-interest payment. (12000 + 1440)/1120 = 12, a count of
                    // months rather than payment periods.
                    result = (PV + (((APR / 100.0) * PV))) / Pmt;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Straight-line depreciation per period, delegated unchanged.
        /// </summary>
        public double SLN(double initialCost, double residualValue, double usefulLife)
        {
            var result = Financial.SLN(initialCost, residualValue, usefulLife);

            return result;
        }

        /// <summary>
        /// Sum-of-years'-digits depreciation for the given period, delegated unchanged.
        /// </summary>
        public double SYD(double initialCost, double residualValue, double usefulLife, double period)
        {
            var result = Financial.SYD(initialCost, residualValue, usefulLife, period);
            return result;
        }

        /// <summary>
        /// Fixed-rate declining-balance depreciation for one period. The first year is prorated by
        /// month/12. When period equals usefulLife, that final year is prorated by (12 - month)/12.
        /// </summary>
        public double DB(double initialCost, double residualValue, double usefulLife, double period, int month)
        {
            // The rate that would shrink the cost to the residual value over the life. For cost
            // 1000, residual 100 and life 2: 1 - 0.1^0.5 ≈ 0.6838.
            var dbRate = (1 - Math.Pow(residualValue / initialCost, 1d / usefulLife));
            var previousEnd = 0d;
            var amountToDepreciate = initialCost;
            /* set the factor start*/
            var firstYearDepreciate = initialCost * (dbRate) * (month / 12.0);
            amountToDepreciate = amountToDepreciate - firstYearDepreciate;
            previousEnd = firstYearDepreciate;
            /* set the factor End*/
            for (var i = 1; i < period; i++)
            {
                // Reached only on the last pass when the requested period is the final year.
                // Continuing the example with period 2: 658.11 * 0.6838 * 6/12 ≈ 225.0.
                if (period == usefulLife && i == period - 1)
                {
                    previousEnd = amountToDepreciate * (dbRate) * (12 - month) / 12;
                    amountToDepreciate = amountToDepreciate - previousEnd;

                    return previousEnd;
                }
                previousEnd = amountToDepreciate * (dbRate);
                amountToDepreciate = amountToDepreciate - previousEnd;
            }

            return previousEnd;
        }

        /// <summary>
        /// Double-declining-balance depreciation for one period, delegated unchanged.
        /// </summary>
        public double DDB(double initialCost, double residualValue, double usefulLife, double period) // Double declining balance
        {
            var result = Financial.DDB(initialCost, residualValue, usefulLife, period);

            return result;
        }

        public double VDB(double initialCost, double residualValue, double usefulLife, double period, double factor)
        {
            // The factor is handed to Financial.DDB as its rate of decline in place of the default
            // of 2.
            var result = Financial.DDB(initialCost, residualValue, usefulLife, period, factor);

            return result; // Variable declining balance
        }

        /// <summary>
        /// Returns the principal-per-unit-payment multiplier of the flat formula, equal to
        /// 1/(1/nper + rate), so that Pmt * K gives back PV.
        /// </summary>
        private double KFactor(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double Pmt)
        {
            var newRate = APR / 100 / paymentFrequencyPerYear;
            var newNper = ((double)termInMonths / 12.0) * paymentFrequencyPerYear;

            var principal = Pmt / newNper;
            var interest = Pmt * newRate;
            // For Pmt 1120, rate 0.01 and 12 periods: 1120/(93.33 + 11.2) ≈ 10.714, and 1120 *
            // 10.714 ≈ 12000. A zero payment gives 0/0, which is NaN.
            var kFactor = Pmt / (principal + interest);

            return kFactor;
        }

        /// <summary>
        /// Entry point for a full repayment table. It chooses a builder by interest calculation
        /// mode and passes the start date and the month-end option through.
        /// </summary>
        public List<AmortizationTableEntry> RepaymentSchedule(
            int termInMonths,
            int paymentFrequencyPerYear,
            int gracePeriod,
            int interestCalculationMode,
            double APR,
            double PV,
            int roundingType,
            DateTime? dtDate = null,
            bool rebaseDueDate = false)
        {
            var schedule = new List<AmortizationTableEntry>();

            // The start is the given date, or today, moved forward by the grace period in days
            // before any due date is derived from it.
            var seedDate = (dtDate == null ? DateTime.Today : (DateTime)dtDate).AddDays(gracePeriod);

            // An unknown mode returns the empty list created above, never null.
            switch ((InterestCalculationMode)interestCalculationMode)
            {
                case InterestCalculationMode.ReducingBalance:
                    schedule = ReducingBalanceSchedule(
                        paymentFrequencyPerYear,
                        termInMonths,
                        APR,
                        PV,
                        roundingType,
                        seedDate,
                        rebaseDueDate);
                    break;
                case InterestCalculationMode.StraightLine:
                    schedule = StraightLineSchedule(
                        paymentFrequencyPerYear,
                        termInMonths,
                        APR,
                        PV,
                        roundingType,
                        seedDate,
                        rebaseDueDate);
                    break;
                case InterestCalculationMode.StraightLineAmortization:
                    schedule = StraightLineAmortizationSchedule(
                        paymentFrequencyPerYear,
                        termInMonths,
                        APR,
                        PV,
                        roundingType,
                        seedDate,
                        rebaseDueDate);
                    break;
                case InterestCalculationMode.DiminishingBalanceAmortization:
                    schedule = DiminishingBalanceAmortizationSchedule(
                        paymentFrequencyPerYear,
                        termInMonths,
                        APR,
                        PV,
                        roundingType,
                        seedDate,
                        rebaseDueDate);
                    break;
                case InterestCalculationMode.FixedInterest:
                    schedule = FixedInterestSchedule(
                        paymentFrequencyPerYear,
                        termInMonths,
                        APR,
                        PV,
                        roundingType,
                        seedDate,
                        rebaseDueDate);
                    break;
            }

            return schedule;
        }

        /// <summary>
        /// Equal principal each period with interest on the balance still outstanding, so payments
        /// fall over time.
        /// </summary>
        private List<AmortizationTableEntry> ReducingBalanceSchedule(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double PV,
            int roundingType,
            DateTime? dtDate = null,
            bool rebaseDueDate = false)
        {
            var schedule = new List<AmortizationTableEntry>();

            // Set up new rate and new nper
            DateTime dueDate = UberUtil.SeedDueDate(paymentFrequencyPerYear, dtDate, rebaseDueDate);

            var rate = APR / 100 / paymentFrequencyPerYear;
            var nper = (termInMonths / 12.0) * paymentFrequencyPerYear;
            // Uses the positive form of PV, so callers may pass the principal with either sign.
            var startingBalance = PV * -1 > 0 ? PV * -1 : PV;
            // The principal part is fixed for the whole table. Rounding it lets the final ending
            // balance drift slightly from zero.
            var principalPayment = 0 + (startingBalance / nper).ApplyRounding(roundingType);

            // The period count is a double, so the loop runs ceiling(nper) times. For example,
            // nper 2.5 gives 3 entries.
            for (var i = 0; i < nper; i++)
            {
                var period = i + 1;
                // Period 1 keeps the seeded date. Each later period adds one frequency step to the
                // previous due date.
                if (i != 0)
                {
                    switch ((PaymentFrequencyPerYear)paymentFrequencyPerYear)
                    {
                        case PaymentFrequencyPerYear.Yearly:
                            dueDate = dueDate.AddYears(1);
                            break;
                        case PaymentFrequencyPerYear.SemiAnnualy:
                            dueDate = dueDate.AddMonths((int)(12.0 / 2.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyFixed:
                            dueDate = dueDate.AddMonths((int)(12.0 / 3.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyAdaptive:
                            dueDate = dueDate.AddMonths(3);
                            break;
                        case PaymentFrequencyPerYear.BiMonthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 6.0));
                            break;
                        case PaymentFrequencyPerYear.Monthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 12.0));
                            break;
                        case PaymentFrequencyPerYear.SemiMonthly:
                            // The day-based steps truncate to whole days: semi-monthly 365/24
                            // gives 15, bi-weekly 365/25.92 gives 14, weekly 365/51.96 gives 7,
                            // daily gives 1.
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.0)));
                            break;
                        case PaymentFrequencyPerYear.BiWeekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.16)));
                            break;
                        case PaymentFrequencyPerYear.Weekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 4.33)));
                            break;
                        case PaymentFrequencyPerYear.Daily:
                            dueDate = dueDate.AddDays((int)(365.0 / 365.0));
                            break;
                    }

                    // Applies only to the monthly frequency. AddMonths clamps to shorter months
                    // (31 Jan becomes 28 Feb, then 28 Mar), so each date is re-anchored through
                    // UberUtil.GetLastDayOfMonth when rebasing is requested.
                    if (rebaseDueDate &&
                        paymentFrequencyPerYear.In(new[] { (int)PaymentFrequencyPerYear.Monthly }))
                    {
                        dueDate = UberUtil.GetLastDayOfMonth(dueDate);
                    }
                }

                // For 12000 at 0.01: period 1 interest is 120 and the payment 1120, ending at
                // 11000. Period 2 interest is 110 and the payment 1110.
                var interestPayment = (startingBalance * rate).ApplyRounding(roundingType);
                var payment = principalPayment + interestPayment;
                var endingBalance = startingBalance - principalPayment;
                schedule.Add(
                    new AmortizationTableEntry
                    {
                        Period = period,
                        DueDate = dueDate,
                        StartingBalance = (decimal)startingBalance,
                        Payment = (decimal)payment,
                        InterestPayment = (decimal)interestPayment,
                        PrincipalPayment = (decimal)principalPayment,
                        EndingBalance = (decimal)endingBalance
                    });

                startingBalance = endingBalance;
            }

            return schedule;
        }

        /// <summary>
        /// Equal principal each period with interest fixed on the original balance, so every
        /// payment is the same.
        /// </summary>
        private List<AmortizationTableEntry> StraightLineSchedule(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double PV,
            int roundingType,
            DateTime? dtDate = null,
            bool rebaseDueDate = false)
        {
            var schedule = new List<AmortizationTableEntry>();

            // Set up new rate and new nper
            DateTime dueDate = UberUtil.SeedDueDate(paymentFrequencyPerYear, dtDate, rebaseDueDate);

            var rate = APR / 100 / paymentFrequencyPerYear;
            var nper = (termInMonths / 12.0) * paymentFrequencyPerYear;
            var startingBalance = PV * -1 > 0 ? PV * -1 : PV;
            var principalPayment = 0 + (startingBalance / nper).ApplyRounding(roundingType);
            // Computed once before the loop. For 12000 at 0.01 every period charges 120 interest
            // for a payment of 1120, while the balance still falls by 1000 each time.
            var interestPayment = (startingBalance * rate).ApplyRounding(roundingType);
            for (var i = 0; i < nper; i++)
            {
                var period = i + 1;
                if (i != 0)
                {
                    switch ((PaymentFrequencyPerYear)paymentFrequencyPerYear)
                    {
                        case PaymentFrequencyPerYear.Yearly:
                            dueDate = dueDate.AddYears(1);
                            break;
                        case PaymentFrequencyPerYear.SemiAnnualy:
                            dueDate = dueDate.AddMonths((int)(12.0 / 2.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyFixed:
                            dueDate = dueDate.AddMonths((int)(12.0 / 3.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyAdaptive:
                            dueDate = dueDate.AddMonths(3);
                            break;
                        case PaymentFrequencyPerYear.BiMonthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 6.0));
                            break;
                        case PaymentFrequencyPerYear.Monthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 12.0));
                            break;
                        case PaymentFrequencyPerYear.SemiMonthly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.0)));
                            break;
                        case PaymentFrequencyPerYear.BiWeekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.16)));
                            break;
                        case PaymentFrequencyPerYear.Weekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 4.33)));
                            break;
                        case PaymentFrequencyPerYear.Daily:
                            dueDate = dueDate.AddDays((int)(365.0 / 365.0));
                            break;
                    }

                    if (rebaseDueDate &&
                        paymentFrequencyPerYear.In(new[] { (int)PaymentFrequencyPerYear.Monthly }))
                    {
                        dueDate = UberUtil.GetLastDayOfMonth(dueDate);
                    }
                }

                var endingBalance = startingBalance - principalPayment;
                schedule.Add(
                    new AmortizationTableEntry
                    {
                        Period = period,
                        DueDate = dueDate,
                        StartingBalance = (decimal)startingBalance,
                        Payment = (decimal)(principalPayment + interestPayment),
                        InterestPayment = (decimal)interestPayment,
                        PrincipalPayment = (decimal)principalPayment,
                        EndingBalance = (decimal)endingBalance
                    });

                startingBalance = endingBalance;
            }

            return schedule;
        }

        /// <summary>
        /// Spreads the total interest and principal of an annuity schedule evenly across the
        /// periods, so each payment carries the same split.
        /// </summary>
        private List<AmortizationTableEntry> StraightLineAmortizationSchedule(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double PV,
            int roundingType,
            DateTime? dtDate = null,
            bool rebaseDueDate = false)
        {
            var schedule = new List<AmortizationTableEntry>();

            DateTime dueDate = UberUtil.SeedDueDate(paymentFrequencyPerYear, dtDate, rebaseDueDate);

            // The sub-schedule is used only for its totals, so its own due dates and month-end
            // option do not matter.
            var subSchedule = DiminishingBalanceAmortizationSchedule(
                paymentFrequencyPerYear,
                termInMonths,
                APR,
                PV,
                roundingType,
                dtDate);
            var nper = (termInMonths / 12.0) * paymentFrequencyPerYear;
            var startingBalance = PV * -1 > 0 ? PV * -1 : PV;

            // For 12000 at APR 12 monthly over 12 months the annuity payment is about 1066.19.
            // Total interest of about 794.28 gives roughly 66.19 interest and 1000 principal in
            // each period.
            var interestPayment = (double)subSchedule.Sum(x => x.InterestPayment) / nper;
            var principalPayment = (double)subSchedule.Sum(x => x.PrincipalPayment) / nper;
            for (var i = 0; i < nper; i++)
            {
                var period = i + 1;
                if (i != 0)
                {
                    switch ((PaymentFrequencyPerYear)paymentFrequencyPerYear)
                    {
                        case PaymentFrequencyPerYear.Yearly:
                            dueDate = dueDate.AddYears(1);
                            break;
                        case PaymentFrequencyPerYear.SemiAnnualy:
                            dueDate = dueDate.AddMonths((int)(12.0 / 2.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyFixed:
                            dueDate = dueDate.AddMonths((int)(12.0 / 3.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyAdaptive:
                            dueDate = dueDate.AddMonths(3);
                            break;
                        case PaymentFrequencyPerYear.BiMonthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 6.0));
                            break;
                        case PaymentFrequencyPerYear.Monthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 12.0));
                            break;
                        case PaymentFrequencyPerYear.SemiMonthly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.0)));
                            break;
                        case PaymentFrequencyPerYear.BiWeekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.16)));
                            break;
                        case PaymentFrequencyPerYear.Weekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 4.33)));
                            break;
                        case PaymentFrequencyPerYear.Daily:
                            dueDate = dueDate.AddDays((int)(365.0 / 365.0));
                            break;
                    }

                    if (rebaseDueDate &&
                        paymentFrequencyPerYear.In(new[] { (int)PaymentFrequencyPerYear.Monthly }))
                    {
                        dueDate = UberUtil.GetLastDayOfMonth(dueDate);
                    }
                }

                var endingBalance = startingBalance - principalPayment;
                schedule.Add(
                    new AmortizationTableEntry
                    {
                        Period = period,
                        DueDate = dueDate,
                        StartingBalance = (decimal)startingBalance,
                        Payment = (decimal)(principalPayment + interestPayment),
                        InterestPayment = (decimal)interestPayment,
                        PrincipalPayment = (decimal)principalPayment,
                        EndingBalance = (decimal)endingBalance
                    });

                startingBalance = endingBalance;
            }

            return schedule;
        }

        /// <summary>
        /// Standard annuity table. Each row is computed from the original balance and the period
        /// number, so startingBalance is never carried forward between rows.
        /// </summary>
        private List<AmortizationTableEntry> DiminishingBalanceAmortizationSchedule(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double PV,
            int roundingType,
            DateTime? dtDate = null,
            bool rebaseDueDate = false)
        {
            var schedule = new List<AmortizationTableEntry>();

            // Set up new rate and new nper
            DateTime dueDate = UberUtil.SeedDueDate(paymentFrequencyPerYear, dtDate, rebaseDueDate);

            var rate = APR / 100 / paymentFrequencyPerYear;
            var nper = (termInMonths / 12.0) * paymentFrequencyPerYear;
            var startingBalance = PV * -1 > 0 ? PV * -1 : PV;
            for (var i = 0; i < nper; i++)
            {
                var period = i + 1;
                if (i != 0)
                {
                    switch ((PaymentFrequencyPerYear)paymentFrequencyPerYear)
                    {
                        case PaymentFrequencyPerYear.Yearly:
                            dueDate = dueDate.AddYears(1);
                            break;
                        case PaymentFrequencyPerYear.SemiAnnualy:
                            dueDate = dueDate.AddMonths((int)(12.0 / 2.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyFixed:
                            dueDate = dueDate.AddMonths((int)(12.0 / 3.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyAdaptive:
                            dueDate = dueDate.AddMonths(3);
                            break;
                        case PaymentFrequencyPerYear.BiMonthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 6.0));
                            break;
                        case PaymentFrequencyPerYear.Monthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 12.0));
                            break;
                        case PaymentFrequencyPerYear.SemiMonthly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.0)));
                            break;
                        case PaymentFrequencyPerYear.BiWeekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.16)));
                            break;
                        case PaymentFrequencyPerYear.Weekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 4.33)));
                            break;
                        case PaymentFrequencyPerYear.Daily:
                            dueDate = dueDate.AddDays((int)(365.0 / 365.0));
                            break;
                    }

                    if (rebaseDueDate &&
                        paymentFrequencyPerYear.In(new[] { (int)PaymentFrequencyPerYear.Monthly }))
                    {
                        dueDate = UberUtil.GetLastDayOfMonth(dueDate);
                    }
                }

                // The balance at the start of a period is the present value of the payments still
                // due, counting this one, that is nper - period + 1 of them.
                var startingBalanceAdjusted =
                    Financial.PV(rate, nper - (period - 1), Financial.Pmt(rate, nper, startingBalance))
                        .ApplyRounding(roundingType);
                // The payment is the same in every row. For 12000 at 0.01 over 12 periods it is
                // about 1066.19.
                var payment = Financial.Pmt(rate, nper, startingBalance).ApplyRounding(roundingType);
                // Interest falls and principal rises each period. Period 1 splits into 120
                // interest and about 946.19 principal.
                var interestPayment = Financial.IPmt(rate, period, nper, startingBalance).ApplyRounding(roundingType);
                var principalPayment = Financial.PPmt(rate, period, nper, startingBalance).ApplyRounding(roundingType);
                // Present value of the payments left after this one. At the last period none
                // remain, so the ending balance is 0.
                var endingBalance =
                    Financial.PV(rate, nper - (period), Financial.Pmt(rate, nper, startingBalance))
                        .ApplyRounding(roundingType);

                // Financial returns negative payments and signed balances for a positive
                // principal, so every amount is stored as its absolute value.
                schedule.Add(
                    new AmortizationTableEntry
                    {
                        Period = period,
                        DueDate = dueDate,
                        StartingBalance = Math.Abs((decimal)startingBalanceAdjusted),
                        Payment = Math.Abs((decimal)payment),
                        InterestPayment = Math.Abs((decimal)interestPayment),
                        PrincipalPayment = Math.Abs((decimal)principalPayment),
                        EndingBalance = Math.Abs((decimal)endingBalance)
                    });
            }

            return schedule;
        }

        /// <summary>
        /// APR is charged once on the principal over the whole term, with equal principal and
        /// interest in each entry. The number of entries equals the number of months.
        /// </summary>
        private List<AmortizationTableEntry> FixedInterestSchedule(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double PV,
            int roundingType,
            DateTime? dtDate = null,
            bool rebaseDueDate = false)
        {
            var schedule = new List<AmortizationTableEntry>();

            DateTime dueDate = UberUtil.SeedDueDate(paymentFrequencyPerYear, dtDate, rebaseDueDate);
            var startingBalance = PV * -1 > 0 ? PV * -1 : PV;
            // For 12000, APR 12 and 12 months: 13440/12 = 1120. Principal is 1000 and the interest
            // part is 1120 - 1000 = 120.
            var Pmt = (startingBalance + (startingBalance * (APR / 100.0))) / termInMonths;
            var principalPayment = (startingBalance / termInMonths).ApplyRounding(roundingType);
            var interestPayment = ((Pmt - principalPayment)).ApplyRounding(roundingType);
            // The loop counts months, while due dates still step by the payment frequency. A
            // yearly frequency over 12 months therefore gives 12 entries a year apart.
            for (var i = 0; i < termInMonths; i++)
            {
                var period = i + 1;
                if (i != 0)
                {
                    switch ((PaymentFrequencyPerYear)paymentFrequencyPerYear)
                    {
                        case PaymentFrequencyPerYear.Yearly:
                            dueDate = dueDate.AddYears(1);
                            break;
                        case PaymentFrequencyPerYear.SemiAnnualy:
                            dueDate = dueDate.AddMonths((int)(12.0 / 2.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyFixed:
                            dueDate = dueDate.AddMonths((int)(12.0 / 3.0));
                            break;
                        case PaymentFrequencyPerYear.QuarterlyAdaptive:
                            dueDate = dueDate.AddMonths(3);
                            break;
                        case PaymentFrequencyPerYear.BiMonthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 6.0));
                            break;
                        case PaymentFrequencyPerYear.Monthly:
                            dueDate = dueDate.AddMonths((int)(12.0 / 12.0));
                            break;
                        case PaymentFrequencyPerYear.SemiMonthly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.0)));
                            break;
                        case PaymentFrequencyPerYear.BiWeekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 2.16)));
                            break;
                        case PaymentFrequencyPerYear.Weekly:
                            dueDate = dueDate.AddDays((int)(365.0 / (12.0 * 4.33)));
                            break;
                        case PaymentFrequencyPerYear.Daily:
                            dueDate = dueDate.AddDays((int)(365.0 / 365.0));
                            break;
                    }

                    if (rebaseDueDate &&
                        paymentFrequencyPerYear.In(new[] { (int)PaymentFrequencyPerYear.Monthly }))
                    {
                        dueDate = UberUtil.GetLastDayOfMonth(dueDate);
                    }
                }

                var endingBalance = startingBalance - principalPayment;
                schedule.Add(
                    new AmortizationTableEntry
                    {
                        Period = period,
                        DueDate = dueDate,
                        StartingBalance = (decimal)startingBalance,
                        Payment = (decimal)(principalPayment + interestPayment),
                        InterestPayment = (decimal)interestPayment,
                        PrincipalPayment = (decimal)principalPayment,
                        EndingBalance = (decimal)endingBalance
                    });

                startingBalance = endingBalance;
            }

            return schedule;
        }
        
        /// <summary>
        /// Recovers the principal from a payment through the K factor, then builds a
        /// reducing-balance table from it with no start date.
        /// </summary>
        private List<AmortizationTableEntry> ReducingBalanceScheduleGivenPmt(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double Pmt,
            int roundingType)
        {
            var schedule = new List<AmortizationTableEntry>();

            var kFactor = KFactor(paymentFrequencyPerYear, termInMonths, APR, Pmt);
            // A NaN factor, as with a zero payment, returns an empty table. PV then reads that as
            // a principal of 0.
            if (double.IsNaN(kFactor))
            {
                return schedule;
            }

            var PV = Pmt * kFactor;
            schedule = ReducingBalanceSchedule(
                paymentFrequencyPerYear,
                termInMonths,
                APR,
                PV,
                roundingType);

            return schedule;
        }

        /// <summary>
        /// Same inversion as ReducingBalanceScheduleGivenPmt, feeding the straight-line builder
        /// instead.
        /// </summary>
        private List<AmortizationTableEntry> StraightLineScheduleGivenPmt(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double Pmt,
            int roundingType)
        {
            var schedule = new List<AmortizationTableEntry>();

            var kFactor = KFactor(paymentFrequencyPerYear, termInMonths, APR, Pmt);
            if (double.IsNaN(kFactor))
            {
                return schedule;
            }

            var PV = Pmt * kFactor;
            schedule = StraightLineSchedule(
                paymentFrequencyPerYear,
                termInMonths,
                APR,
                PV,
                roundingType);

            return schedule;
        }

        /// <summary>
        /// Inverts the fixed-interest payment, then builds the matching table.
        /// </summary>
        private List<AmortizationTableEntry> FixedInterestScheduleGivenPmt(
            int paymentFrequencyPerYear,
            int termInMonths,
            double APR,
            double Pmt,
            int roundingType)
        {
            var schedule = new List<AmortizationTableEntry>();

            // Total paid over all months divided by one plus the rate. For example, 1120 * 12 /
            // 1.12 = 12000, rounded per roundingType before use.
            var PV = (Pmt * termInMonths) / (1 + APR / 100.0);
            PV = PV.ApplyRounding(roundingType);
            schedule = this.FixedInterestSchedule(paymentFrequencyPerYear, termInMonths, APR, PV, roundingType);

            return schedule;
        }
    }
}
