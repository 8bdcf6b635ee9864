/*
 * Only status reason is Activated, numbered 1; the default 0 names none.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerAccountStatusReason
    {
        [Description("Activated")]
        Activated = 1
    }
}
