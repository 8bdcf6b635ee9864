/*
 * Only mode is AvailableBalance (1), shown as "Available Balance".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum FundsAvailabilityMode
    {
        [Description("Available Balance")]
        AvailableBalance = 1
    }
}
