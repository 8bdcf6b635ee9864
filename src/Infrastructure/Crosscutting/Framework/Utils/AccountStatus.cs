/*
 * Two account statuses, Active and Current, stored as 1 and 2.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AccountStatus
    {
        [Description("Active")]
        Active = 1,

        [Description("Current")]
        Current = 2
    }
}
