/*
 * Back office customer account statuses; only pending initiated authorization, value 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BackOfficeCustomerAccountStatusesEnum
    {
        [Description("Pending Initiated Authorization")]
        PendingInitiatedAuthorization = 1
    }
}
