/*
 * When a standing order takes effect: Immediate (1) or SaveForADeclaredPeriod (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum StandingOrderTrigger
    {
        [Description("Immediate")]
        Immediate = 1,

        [Description("Save For A Declared Period")]
        SaveForADeclaredPeriod = 2
    }
}
