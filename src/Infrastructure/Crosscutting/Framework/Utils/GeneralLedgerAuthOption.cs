/*
 * Authorization choices Post, Defer and Reject, numbered 1 to 3; the default 0 names none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GeneralLedgerAuthOption
    {
        [Description("Post")]
        Post = 1,

        [Description("Defer")]
        Defer = 2,

        [Description("Reject")]
        Reject = 3
    }
}
