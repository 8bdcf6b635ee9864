/*
 * Only linking status is Raw (0), the type's default value.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerAccountTypeLinkingStatus
    {
        [Description("Raw")]
        Raw = 0
    }
}
