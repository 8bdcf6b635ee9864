/*
 * Record state of a pay-to-FOSA event: Open (1), Verified (2) or Authorized (3), each one above
 * its matching auth option.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PayToFosaEventRecordStatus
    {
        [Description("Open")]
        Open = 1,

        [Description("Verified")]
        Verified = 2,

        [Description("Authorized")]
        Authorized = 3
    }
}
