/*
 * Declares the financial calculations. There is an expression evaluator that takes a wrapper and
 * returns one, and a qualification check. The loan functions share the interest calculation mode,
 * payments per year, APR and rounding type parameters. The depreciation functions work over
 * initial cost, residual value and useful life. A repayment schedule builder returns a list of
 * amortization entries.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.Services
{
    public interface IFinancialsService
    {
        MathExpressionWrapper EvaluateMathExpression(MathExpressionWrapper wrapper);

        LoanQualificationDTO EvaluateQualification(int interestCalculationMode, int termInMonths, int paymentFrequencyPerYear, double APR, double Pmt, int roundingType);

        double FV(int interestCalculationMode, int termInMonths, int paymentFrequencyPerYear, double APR, double Pmt, int roundingType);

        double PV(int interestCalculationMode, int termInMonths, int paymentFrequencyPerYear, double APR, double Pmt, int roundingType);

        double Pmt(int interestCalculationMode, int termInMonths, int paymentFrequencyPerYear, double APR, double PV, int roundingType);

        double PPmt(int interestCalculationMode, int termInMonths, int paymentFrequencyPerYear, double APR, double Per, double PV, int roundingType);

        double IPmt(int interestCalculationMode, int termInMonths, int paymentFrequencyPerYear, double APR, double Per, double PV, int roundingType);

        /// <summary>
        /// Unlike the other loan functions, NPer takes no termInMonths; it takes both Pmt and PV.
        /// </summary>
        double NPer(int interestCalculationMode, int paymentFrequencyPerYear, double APR, double Pmt, double PV, int roundingType);

        double SLN(double initialCost, double residualValue, double usefulLife);

        double SYD(double initialCost, double residualValue, double usefulLife, double period);

        double DB(double initialCost, double residualValue, double usefulLife, double period, int month);

        double DDB(double initialCost, double residualValue, double usefulLife, double period);

        double VDB(double initialCost, double residualValue, double usefulLife, double period, double factor);

        /// <summary>
        /// Besides the loan terms, it takes a grace period, and optionally a date and a
        /// rebaseDueDate flag, which default to null and false.
        /// </summary>
        List<AmortizationTableEntry> RepaymentSchedule(int termInMonths, int paymentFrequencyPerYear, int gracePeriod, int interestCalculationMode, double APR, double PV, int roundingType, DateTime? dtDate = null, bool rebaseDueDate = false);
    }
}
