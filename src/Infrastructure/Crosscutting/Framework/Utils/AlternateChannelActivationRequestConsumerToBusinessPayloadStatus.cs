/*
 * Statuses of an alternate channel activation consumer-to-business payload; zero, the default, is
 * Pending.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AlternateChannelActivationRequestConsumerToBusinessPayloadStatus
    {
        [Description("Pending")]
        Pending = 0,

        [Description("Verified")]
        Verified = 1
    }
}
