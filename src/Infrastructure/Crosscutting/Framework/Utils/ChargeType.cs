/*
 * How a charge is stated: as a percentage (1) or a fixed amount (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ChargeType
    {
        [Description("Percentage")]
        Percentage = 1,

        [Description("Fixed Amount")]
        FixedAmount = 2
    }
}
