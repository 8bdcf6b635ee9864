/*
 * A single transaction type, cash transfer, valued one and labelled Cash Transfer.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TransactionTypesEnum
    {
        [Description("Cash Transfer")]
        CashTransfer = 1
    }
}
