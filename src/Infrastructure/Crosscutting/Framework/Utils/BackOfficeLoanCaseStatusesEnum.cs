/*
 * Back office loan case statuses, numbered from 101 to 106 rather than from zero or one.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BackOfficeLoanCaseStatusesEnum
    {
        [Description("Pending For Processing")]
        PendingForProcessing = 101,

        /// <summary>
        /// Initiated and modified processing each have an audit status and an authorization status,
        /// with audit listed first.
        /// </summary>
        [Description("Pending Initiated Processing Audit")]
        PendingInitiatedProcessingAudit = 102,

        [Description("Pending Initiated Processing Authorization")]
        PendingInitiatedProcessingAuthorization = 103,

        [Description("Pending Modified Processing Audit")]
        PendingModifiedProcessingAudit = 104,

        [Description("Pending Modified Processing Authorization")]
        PendingModifiedProcessingAuthorization = 105,

        [Description("Processing Authorized")]
        ProcessingAuthorized = 106
    }
}
