/*
 * Spool entry states Pending (1) and Queued (2); the default 0 names neither.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerAccountBalanceSpoolEntryStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Queued")]
        Queued = 2
    }
}
