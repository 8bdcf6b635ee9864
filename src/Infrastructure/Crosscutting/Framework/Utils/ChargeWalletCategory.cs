/*
 * Charge wallet categories: a population register query (1) and an adhoc one (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ChargeWalletCategory
    {
        [Description("Population Register Query")]
        PopulationRegisterQuery = 1,

        [Description("Adhoc Population Register Query")]
        AdhocPopulationRegisterQuery = 2
    }
}
