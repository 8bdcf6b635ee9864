/*
 * Query states 0 to 3; Pending is 0, so a default-initialized status field reads as Pending.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CreditReferenceBureauQueryStatus
    {
        [Description("Pending")]
        Pending = 0,

        [Description("Successful")]
        Successful = 1,

        [Description("Failed")]
        Failed = 2,

        [Description("Completed")]
        Completed = 3
    }
}
