/*
 * Statuses of an alternate channel activation IPN; zero, the default, is Pending.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AlternateChannelActivationRequestIPNStatus
    {
        [Description("Pending")]
        Pending = 0,

        [Description("Processed")]
        Processed = 1
    }
}
