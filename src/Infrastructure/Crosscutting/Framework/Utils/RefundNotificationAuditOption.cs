/*
 * Audit decision on a refund notification: Settled (1) or Rejection (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RefundNotificationAuditOption
    {
        [Description("Settled")]
        Settled = 1,

        [Description("Rejection")]
        Rejection = 2
    }
}
