/*
 * States of a population register query, numbered 1 to 5 from Queued to Discarded, each labeled by
 * its Description attribute.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PopulationRegisterQueryStatus
    {
        [Description("Queued")]
        Queued = 1,

        [Description("Retrieved")]
        Retrieved = 2,

        [Description("Charged")]
        Charged = 3,

        [Description("Queried")]
        Queried = 4,

        [Description("Discarded")]
        Discarded = 5
    }
}
