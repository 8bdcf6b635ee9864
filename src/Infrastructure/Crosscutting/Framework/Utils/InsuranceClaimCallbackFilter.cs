/*
 * Callback filters; All is 0 and the default, and GetDescription shows
 * InsuranceClientThirdPartyReference as "Client Reference".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InsuranceClaimCallbackFilter
    {
        [Description("All")]
        All = 0,

        [Description("Reference")]
        ThirdPartyReference = 1,

        [Description("Client Reference")]
        InsuranceClientThirdPartyReference = 2
    }
}
