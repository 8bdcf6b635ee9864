/*
 * Disbursed takes the number of AccountStatus.Current, so it shares that member's value.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum CustomerAccountStatu
    {
        [Description("Disbursed")]
        Disbursed = AccountStatus.Current
    }
}
