/*
 * Payment filters 0 to 3 with All as default; ThirdPartyReference shows as "Reference" and
 * MNOReference as "MNO Reference".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InsurancePaymentFilter
    {
        [Description("All")]
        All = 0,

        [Description("Reference")]
        ThirdPartyReference = 1,

        [Description("MNO Reference")]
        MNOReference = 2,

        [Description("Channel")]
        Channel = 3
    }
}
