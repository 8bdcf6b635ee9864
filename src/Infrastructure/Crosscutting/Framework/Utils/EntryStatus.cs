/*
 * Entry states Pending, Settled and Rejected, numbered 1 to 3; the default 0 names none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum EntryStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Settled")]
        Settled = 2,

        [Description("Rejected")]
        Rejected = 3
    }
}
