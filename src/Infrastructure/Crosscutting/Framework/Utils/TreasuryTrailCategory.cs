/*
 * Two trail categories, source and destination, valued one and two with Description labels.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TreasuryTrailCategory
    {
        [Description("Source")]
        Source = 1,

        [Description("Destination")]
        Destination = 2
    }
}
