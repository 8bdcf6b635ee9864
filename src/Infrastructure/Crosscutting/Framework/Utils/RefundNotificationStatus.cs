/*
 * Refund notification states are powers of two from 1 to 64, so each has its own bit; for example,
 * Approved | Audited is 6.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RefundNotificationStatus
    {
        [Description("New")]
        New = 1,

        [Description("Approved")]
        Approved = 2,

        [Description("Audited")]
        Audited = 4,

        [Description("Verified")]
        Verified = 8,

        [Description("Settled")]
        Settled = 16,

        [Description("Rejected")]
        Rejected = 32,

        [Description("Invalidated")]
        Invalidated = 64
    }
}
