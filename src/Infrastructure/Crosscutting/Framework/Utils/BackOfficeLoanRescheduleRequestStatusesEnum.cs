/*
 * Statuses of a back office loan reschedule request, numbered 1 to 4: two pending stages, then
 * Authorized or Rejected.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BackOfficeLoanRescheduleRequestStatusesEnum
    {
        [Description("Pending Initiated Audit")]
        PendingInitiatedAudit = 1,

        [Description("Pending Initiated Authorization")]
        PendingInitiatedAuthorization = 2,

        [Description("Authorized")]
        Authorized = 3,

        [Description("Rejected")]
        Rejected = 4
    }
}
