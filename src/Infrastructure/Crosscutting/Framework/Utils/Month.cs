/*
 * Calendar months numbered 1 to 12, matching DateTime.Month, so casting an int month gives the
 * member, e.g. (Month)3 is March; no member is 0, so default(Month) names no month.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum Month
    {
        [Description("January")]
        January = 1,

        [Description("February")]
        February = 2,

        [Description("March")]
        March = 3,

        [Description("April")]
        April = 4,

        [Description("May")]
        May = 5,

        [Description("June")]
        June = 6,

        [Description("July")]
        July = 7,

        [Description("August")]
        August = 8,

        [Description("September")]
        September = 9,

        [Description("October")]
        October = 10,

        [Description("November")]
        November = 11,

        [Description("December")]
        December = 12
    }
}
