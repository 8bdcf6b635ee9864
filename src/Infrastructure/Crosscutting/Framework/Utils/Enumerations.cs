/*
 * Static holder for the nested BalanceType, referenced as Enumerations.BalanceType; Brought is 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public static class Enumerations
    {
        public enum BalanceType
        {
            [Description("Brought")]
            Brought = 1
        }
    }
}
