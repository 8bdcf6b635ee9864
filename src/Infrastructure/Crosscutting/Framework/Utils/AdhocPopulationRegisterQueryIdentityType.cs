/*
 * Identity kinds for an ad hoc population register query; only identity number.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AdhocPopulationRegisterQueryIdentityType
    {
        [Description("Identity Number")]
        IdentityNumber = 0
    }
}
