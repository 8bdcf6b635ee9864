/*
 * Interest recovery modes Periodic (1) and PaidUpFront (2), shown as "Paid Up Front".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InterestRecoveryMode
    {
        [Description("Periodic")]
        Periodic = 1,

        [Description("Paid Up Front")]
        PaidUpFront = 2
    }
}
