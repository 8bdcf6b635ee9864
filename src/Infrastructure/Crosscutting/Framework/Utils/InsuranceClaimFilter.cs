/*
 * Claim filters 0 to 3 with All as default; EditorFullName is shown as "Editor" and
 * ThirdPartyReference as "Reference".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InsuranceClaimFilter
    {
        [Description("All")]
        All = 0,

        [Description("Reference")]
        ThirdPartyReference = 1,

        [Description("Status")]
        Status = 2,

        [Description("Editor")]
        EditorFullName = 3
    }
}
