/*
 * Components an apportioned amount can be applied to, numbered 1 to 6. No member is zero, so an
 * unset field matches none of them.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ApportionedComponent
    {
        [Description("Principal")]
        Principal = 1,

        [Description("Interest")]
        Interest = 2,

        [Description("Total Balance")]
        TotalBalance = 3,

        [Description("All Outstanding Liability")]
        AllOutstandingLiability = 4,

        [Description("Clear Preferred Liability")]
        ClearPreferredLiability = 5,

        [Description("Compensate Outstanding Charges")]
        CompensateOutstandingCharges = 6
    }
}
