/*
 * Whether a salary period is Open (1) or Closed (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum SalaryPeriodStatus
    {
        [Description("Open")]
        Open = 1,

        [Description("Closed")]
        Closed = 2
    }
}
