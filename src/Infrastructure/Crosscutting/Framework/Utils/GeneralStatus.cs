/*
 * General states Pending, Approved, Rejected and Completed, numbered 1 to 4; the default 0 names
 * none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GeneralStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Approved")]
        Approved = 2,

        [Description("Rejected")]
        Rejected = 3,

        [Description("Completed")]
        Completed = 4
    }
}
