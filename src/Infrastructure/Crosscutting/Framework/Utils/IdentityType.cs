/*
 * Only identity type is IdentityCard (1), shown as "Identity Card".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum IdentityType
    {
        [Description("Identity Card")]
        IdentityCard = 1
    }
}
