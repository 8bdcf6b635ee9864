/*
 * Statuses of an ad hoc population register query, numbered from zero, so an unset field reads as
 * Pending.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AdhocPopulationRegisterQueryStatusType
    {
        [Description("Pending")]
        Pending = 0,

        [Description("Scheduled")]
        Scheduled = 1,

        [Description("Verified")]
        Verified = 2
    }
}
