/*
 * Client filters 0 to 3; All is 0, so a default filter means All, and IdentificationNumber shows
 * as "Identification Number".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InsuranceClientFilter
    {
        [Description("All")]
        All = 0,

        [Description("Name")]
        Name = 1,

        [Description("Identification Number")]
        IdentificationNumber = 2,

        [Description("Mobile Line")]
        MobileLine = 3
    }
}
