/*
 * States of a leave application, numbered 0 to 4; Draft is 0, so an unassigned value reads as
 * Draft.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LeaveApplicationStatus
    {
        [Description("Draft")]
        Draft = 0,
        [Description("Pending")]
        Pending = 1,
        [Description("Authorized")]
        Authorized = 2,
        [Description("Not Approved")]
        NotApproved = 3,
        [Description("Recalled")]
        Recalled = 4,
    }
}
