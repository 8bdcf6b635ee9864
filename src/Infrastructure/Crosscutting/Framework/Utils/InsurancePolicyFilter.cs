/*
 * Policy filters 0 to 3 with All as default; ThirdPartyReference shows as "Reference" and
 * ProductName as "Product".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InsurancePolicyFilter
    {
        [Description("All")]
        All = 0,

        [Description("Reference")]
        ThirdPartyReference = 1,

        [Description("Policy Number")]
        PolicyNumber = 2,

        [Description("Product")]
        ProductName = 3
    }
}
