/*
 * A single transaction charge type, Standard, valued one with a Description label.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TransactionChargeType
    {
        [Description("Standard")]
        Standard = 1
    }
}
