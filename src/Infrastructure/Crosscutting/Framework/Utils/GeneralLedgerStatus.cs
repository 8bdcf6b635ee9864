/*
 * Ledger states 1 to 5: Pending, Verified, Authorized, Rejected and Deferred; 2 here is Verified,
 * but Posted in GeneralLedgerEntryStatus.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GeneralLedgerStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Verified")]
        Verified = 2,

        [Description("Authorized")]
        Authorized = 3,

        [Description("Rejected")]
        Rejected = 4,

        [Description("Deferred")]
        Deferred = 5
    }
}
