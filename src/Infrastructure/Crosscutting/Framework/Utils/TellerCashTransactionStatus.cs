/*
 * Teller cash transaction states valued one to four: requested, authorized, rejected and posted,
 * each with a Description label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TellerCashTransactionStatus
    {
        [Description("Requested")]
        Requested = 1,

        [Description("Authorized")]
        Authorized = 2,

        [Description("Rejected")]
        Rejected = 3,

        [Description("Posted")]
        Posted = 4
    }
}
