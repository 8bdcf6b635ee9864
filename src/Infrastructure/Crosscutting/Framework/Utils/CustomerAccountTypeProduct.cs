/*
 * Account type products Saving (1) and Investment (2); the default 0 names neither.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerAccountTypeProduct
    {
        [Description("Saving")]
        Saving = 1,

        [Description("Investment")]
        Investment = 2
    }
}
