/*
 * Thirteen workflow record states valued one to thirteen, running from pending and checking
 * through review, approval and authorization to posting, with declined, denied and rejected as
 * three separate members. Each has a Description label; UnAuthorized is labelled Unauthorized, and
 * ForChecking, UnderReview and PendingApproval gain spaces.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum WorkflowRecordStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("For Checking")]
        ForChecking = 2,

        [Description("Checked")]
        Checked = 3,

        [Description("Under Review")]
        UnderReview = 4,

        [Description("Pending Approval")]
        PendingApproval = 5,

        [Description("Approved")]
        Approved = 6,

        [Description("Authorized")]
        Authorized = 7,

        [Description("Authorized Invoice")]
        AuthorizedInvoice = 8,

        [Description("Unauthorized")]
        UnAuthorized = 9,

        [Description("Posted")]
        Posted = 10,

        [Description("Declined")]
        Declined = 11,

        [Description("Denied")]
        Denied = 12,

        [Description("Rejected")]
        Rejected = 13
    }
}
