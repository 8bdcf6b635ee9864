/*
 * General record states numbered 0 to 5; Default is 0, so an unassigned status field reads as
 * Default, not Active.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RecordStatus
    {
        [Description("Default")]
        Default = 0,

        [Description("Active")]
        Active = 1,

        [Description("Inactive")]
        Inactive = 2,

        [Description("Awaiting")]
        Awaiting = 3,

        [Description("Approved")]
        Approved = 4,

        [Description("Verified")]
        Verified = 5
    }
}
