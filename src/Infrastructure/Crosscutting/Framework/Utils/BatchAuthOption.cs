/*
 * Batch authorization options, numbered 1 to 11 in alphabetical order of their names.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BatchAuthOption
    {
        /// <summary>
        /// Three actions have a past-tense twin, each with its own value: Approve and Approved,
        /// Decline and Declined, Defer and Deferred.
        /// </summary>
        [Description("Approve")]
        Approve = 1,

        [Description("Approved")]
        Approved = 2,

        [Description("Authorize")]
        Authorize = 3,

        [Description("Confirm")]
        Confirm = 4,

        [Description("Decline")]
        Decline = 5,

        [Description("Declined")]
        Declined = 6,

        [Description("Defer")]
        Defer = 7,

        [Description("Deferred")]
        Deferred = 8,

        [Description("Journalize")]
        Journalize = 9,

        [Description("Post")]
        Post = 10,

        [Description("Reject")]
        Reject = 11
    }
}
