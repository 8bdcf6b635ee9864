/*
 * Guarantor states numbered 0 to 4; Approved is 0, so an unassigned status field reads as Approved
 * rather than Pending.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanGuarantorStatus
    {
        [Description("Approved")]
        Approved = 0,

        [Description("Pending")]
        Pending = 1,

        [Description("Removed")]
        Removed = 2,

        [Description("Active")]
        Active = 3,

        [Description("Inactive")]
        Inactive = 4
    }
}
