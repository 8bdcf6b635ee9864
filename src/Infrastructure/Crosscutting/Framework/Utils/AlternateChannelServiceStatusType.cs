/*
 * Whether an alternate channel service is pending or fulfilled; zero is Pending.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AlternateChannelServiceStatusType
    {
        [Description("Pending")]
        Pending = 0,

        [Description("Fulfilled")]
        FulFilled = 1
    }
}
