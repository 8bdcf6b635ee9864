/*
 * Two submission intervals, daily and monthly, each with a Description label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum SubmissionType
    {
        [Description("Daily")]
        Daily = 1,

        [Description("Monthly")]
        Monthly = 2
    }
}
