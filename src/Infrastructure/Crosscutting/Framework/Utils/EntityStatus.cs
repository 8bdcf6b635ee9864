/*
 * Entity states Active (1) and Processed (2); the default 0 names neither.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum EntityStatus
    {
        [Description("Active")]
        Active = 1,

        [Description("Processed")]
        Processed = 2
    }
}
