/*
 * Interest calculation modes numbered 1 to 13, plus one alias; GetDescription returns each
 * Description, e.g. 8 gives "Table Calculation Mode (Advance)".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InterestCalculationMode
    {
        [Description("Reducing Balance")]
        ReducingBalance = 1,

        [Description("Straight Line")]
        StraightLine = 2,

        [Description("Straight Line Amortization")]
        StraightLineAmortization = 3,

        [Description("Diminishing Balance Amortization")]
        DiminishingBalanceAmortization = 4,

        [Description("Fixed Interest")]
        FixedInterest = 5,

        [Description("Rounded Straight Line")]
        RoundedStraightLine = 6,

        [Description("Straight Line With Minuscule Interest Rate")]
        StraightLineWithMinusculeInterestRate = 7,

        [Description("Table Calculation Mode (Advance)")]
        TableCalculationModeAdvance = 8,

        [Description("Table Calculation Mode (Arrears)")]
        TableCalculationModeArrears = 9,

        /// <summary>
        /// Values 10 to 13 pair original or outstanding principal with or without a balloon, e.g.
        /// 12 is outstanding principal, no balloon.
        /// </summary>
        [Description("Simple Interest On Original Principal (No Balloon)")]
        SimpleInterestOnOriginalPrincipalNoBalloon = 10,

        [Description("Simple Interest On Original Principal (With Balloon)")]
        SimpleInterestOnOriginalPrincipalWithBalloon = 11,

        [Description("Simple Interest On Outstanding Principal (No Balloon)")]
        SimpleInterestOnOutstandingPrincipalNoBalloon = 12,

        [Description("Simple Interest On Outstanding Principal (With Balloon)")]
        SimpleInterestOnOutstandingPrincipleWithBalloon = 13,

        /// <summary>
        /// ReducingBalanceMethod is a second name for 1, not a new mode; Enum.ToString may return
        /// either name for 1, and only ReducingBalance has a Description, so GetDescription's text
        /// for 1 follows that choice.
        /// </summary>
        ReducingBalanceMethod = ReducingBalance
    }
}
