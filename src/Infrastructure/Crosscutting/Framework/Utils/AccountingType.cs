/*
 * Accounting sides; only Credit, with value 1, is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AccountingType
    {
        [Description("Credit")]
        Credit = 1
    }
}
