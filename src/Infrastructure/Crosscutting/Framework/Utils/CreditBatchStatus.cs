/*
 * Credit batch states Pending, Active and Closed, numbered 1 to 3; the default 0 names none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CreditBatchStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Active")]
        Active = 2,

        [Description("Closed")]
        Closed = 3
    }
}
