/*
 * Only code is ELC (1), shown as "Emoluments Clearing".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GeneralLedgerSystemAccountCode
    {
        [Description("Emoluments Clearing")]
        ELC = 1
    }
}
