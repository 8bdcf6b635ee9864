/*
 * Stages of a loan case, numbered 1 (Registered) to 7 (Deferred); there is no zero member, so
 * default(LoanCaseStatus) has no named value.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanCaseStatus
    {
        [Description("Registered")]
        Registered = 1,

        [Description("Appraised")]
        Appraised = 2,

        [Description("Approved")]
        Approved = 3,

        [Description("Audited")]
        Audited = 4,

        [Description("Active")]
        Active = 5,

        [Description("Rejected")]
        Rejected = 6,

        [Description("Deferred")]
        Deferred = 7
    }
}
