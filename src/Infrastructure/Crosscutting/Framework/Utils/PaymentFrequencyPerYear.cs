/*
 * Casting a member to int gives its yearly count, e.g. Monthly 12, BiWeekly 26, Daily 365; the
 * values 5 and 7 to 11 have no member.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// How often a schedule falls due; each value is the number of payments in a year.
    /// </summary>
    public enum PaymentFrequencyPerYear
    {
        [Description("Annual")]
        Yearly = 1,

        [Description("Semi-Annual")]
        SemiAnnualy = 2,

        [Description("Quarterly (Fixed)")]
        QuarterlyFixed = 3,

        [Description("Quarterly (Adaptive)")]
        QuarterlyAdaptive = 4,

        [Description("Bi-Monthly")]
        BiMonthly = 6,

        [Description("Monthly")]
        Monthly = 12,

        [Description("Semi-Monthly")]
        SemiMonthly = 24,

        [Description("Bi-Weekly")]
        BiWeekly = 26,

        [Description("Weekly")]
        Weekly = 52,

        [Description("Daily")]
        Daily = 365,

        /// <summary>
        /// These aliases reuse earlier values and have no Description attributes; a value with two
        /// names, such as 26 (BiWeekly and Fortnightly), may format as either name.
        /// </summary>
        Annually = Yearly,

        SemiAnnually = SemiAnnualy,

        Tertiary = QuarterlyFixed,

        Quarterly = QuarterlyAdaptive,

        Bimonthly = BiMonthly,

        Fortnightly = BiWeekly
    }
}
