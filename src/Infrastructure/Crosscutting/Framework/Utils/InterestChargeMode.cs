/*
 * Interest charge modes Periodic (1) and UpFront (2), shown as "Up Front".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InterestChargeMode
    {
        [Description("Periodic")]
        Periodic = 1,

        [Description("Up Front")]
        UpFront = 2
    }
}
