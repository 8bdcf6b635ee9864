/*
 * Only enable status is Enabled (1); the default 0 names none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum EnableStatus
    {
        [Description("Enabled")]
        Enabled = 1
    }
}
