/*
 * Kinds of refund batch entry; RefundNotification is 0, so it is the default over
 * BulkAccountSweep.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RefundBatchEntryType
    {
        [Description("Refund Notification")]
        RefundNotification = 0,

        [Description("Bulk Account Sweep")]
        BulkAccountSweep = 1
    }
}
