/*
 * Record states from Saved (1) through PendingAdditionAuthorization (2) and Active (3) to Removed
 * (4); no member is 0.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RecordStatusEnum
    {
        [Description("Saved")]
        Saved = 1,

        [Description("Pending Addition Authorization")]
        PendingAdditionAuthorization = 2,

        [Description("Active")]
        Active = 3,

        [Description("Removed")]
        Removed = 4
    }
}
