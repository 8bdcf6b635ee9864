/*
 * Membership states 1 to 4: FullyActive, Dormant, Withdrawn and Deceased; GetDescription shows the
 * first as "Fully Active".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerMembershipStatus
    {
        [Description("Fully Active")]
        FullyActive = 1,

        [Description("Dormant")]
        Dormant = 2,

        [Description("Withdrawn")]
        Withdrawn = 3,

        [Description("Deceased")]
        Deceased = 4
    }
}
