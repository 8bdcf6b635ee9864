/*
 * Ledger entry states Pending, Posted, Exception and Cancelled, numbered 1 to 4; the default 0
 * names none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GeneralLedgerEntryStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Posted")]
        Posted = 2,

        [Description("Exception")]
        Exception = 3,

        [Description("Cancelled")]
        Cancelled = 4
    }
}
