/*
 * The two decisions on a treasury management request, approve or reject, valued one and two.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TreasuryManagementRequestAuthOption
    {
        [Description("Approve")]
        Approve = 1,

        [Description("Reject")]
        Reject = 2
    }
}
