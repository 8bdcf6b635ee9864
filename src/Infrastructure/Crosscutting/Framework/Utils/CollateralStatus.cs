/*
 * Collateral states Locked (1) and Released (2); the default 0 names neither.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CollateralStatus
    {
        [Description("Locked")]
        Locked = 1,

        [Description("Released")]
        Released = 2
    }
}
