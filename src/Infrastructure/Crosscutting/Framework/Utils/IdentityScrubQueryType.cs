/*
 * Only query type is IdentityScrub (1), shown as "Identity Scrub".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum IdentityScrubQueryType
    {
        [Description("Identity Scrub")]
        IdentityScrub = 1
    }
}
