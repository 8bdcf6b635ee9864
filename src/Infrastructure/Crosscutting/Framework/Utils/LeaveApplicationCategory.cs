/*
 * Leave application categories CurrentDate (0, the default) and AnteDate (1), shown as
 * "Ante-Date".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LeaveApplicationCategory
    {
        [Description("Current Date")]
        CurrentDate = 0,
        [Description("Ante-Date")]
        AnteDate = 1,
    }
}
