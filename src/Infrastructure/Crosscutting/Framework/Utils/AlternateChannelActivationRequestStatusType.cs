/*
 * Statuses of an alternate channel activation request, from Pending at zero to ApprovedManual at
 * 6.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AlternateChannelActivationRequestStatusType
    {
        [Description("Pending")]
        Pending = 0,

        /// <summary>
        /// The member names and their Description texts differ here: Validating reads as Awaiting
        /// Verification, and RejectedAuto reads as Failed Verification.
        /// </summary>
        [Description("Awaiting Verification")]
        Validating = 1,

        [Description("Failed Verification")]
        RejectedAuto = 2,

        [Description("Rejected")]
        RejectedManual = 3,

        [Description("Exception")]
        Exception = 4,

        [Description("Approved (Auto)")]
        ApprovedAuto = 5,

        [Description("Approved (Manual)")]
        ApprovedManual = 6
    }
}
