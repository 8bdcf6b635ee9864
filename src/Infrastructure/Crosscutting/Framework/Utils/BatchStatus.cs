/*
 * Stages of a batch, numbered 1 to 10; each number is set explicitly, so adding or moving a member
 * leaves the others unchanged.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BatchStatus
    {
        [Description("Pending")]
        Pending = 1,

        [Description("Processing")]
        Processing = 2,

        [Description("Audited")]
        Audited = 3,

        [Description("Authorized")]
        Authorized = 4,

        [Description("Posted")]
        Posted = 5,

        [Description("Rejected")]
        Rejected = 6,

        [Description("Declined")]
        Declined = 7,

        [Description("Deferred")]
        Deferred = 8,

        /// <summary>
        /// GetDescription returns "Pending Deferred" for this member, with a space the name lacks.
        /// </summary>
        [Description("Pending Deferred")]
        PendingDeferred = 9,

        [Description("Amended")]
        Amended = 10
    }
}
