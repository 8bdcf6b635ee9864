/*
 * States of a membership, numbered 1 to 6 from Active to Alumni; every member carries its display
 * text in a Description attribute.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum MembershipStatus
    {
        [Description("Active")]
        Active = 1,

        [Description("Matured")]
        Matured = 2,

        [Description("Withdrawn")]
        Withdrawn = 3,

        [Description("Terminated")]
        Terminated = 4,

        [Description("Deceased")]
        Deceased = 5,

        [Description("Alumni")]
        Alumni = 6
    }
}
