/*
 * Treasury management request states valued one to four: submitted, approved, rejected and posted,
 * each with a Description label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TreasuryManagementRequestStatus
    {
        [Description("Submitted")]
        Submitted = 1,

        [Description("Approved")]
        Approved = 2,

        [Description("Rejected")]
        Rejected = 3,

        [Description("Posted")]
        Posted = 4
    }
}
