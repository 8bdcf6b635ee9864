/*
 * Approval decision on a refund notification: Approval (1) or Rejection (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RefundNotificationApprovalOption
    {
        [Description("Approval")]
        Approval = 1,

        [Description("Rejection")]
        Rejection = 2
    }
}
