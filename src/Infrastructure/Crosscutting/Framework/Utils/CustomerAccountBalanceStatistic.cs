/*
 * Kinds of customer account balance statistic, numbered 1 to 7: start and end of month, end of
 * day, day minimum, maximum and average, and dormancy evaluation.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerAccountBalanceStatistic
    {
        [Description("Begining Of Month")]
        BeginingOfMonth = 1,

        [Description("End Of Month")]
        EndOfMonth = 2,

        [Description("End Of Day")]
        EndOfDay = 3,

        [Description("Minimum Day Balance")]
        MinDayBalance = 4,

        [Description("Maximum Day Balance")]
        MaxDayBalance = 5,

        [Description("Average Day Balance")]
        AvgDayBalance = 6,

        [Description("Dormancy Evaluation")]
        DormancyEvaluation = 7
    }
}
