using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// How ApplyRounding rounds an amount to its decimal places.
    /// </summary>
    public enum RoundingType
    {
        [Description("To Even")]
        ToEven = 0,

        [Description("Away From Zero")]
        AwayFromZero = 1,

        [Description("Ceiling")]
        Ceiling = 2,

        [Description("Floor")]
        Floor = 3
    }
}
