/*
 * Bank reconciliation adjustments, either a bank charge or bank interest, as the Description texts
 * read.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankReconciliationAdjustmentType
    {
        [Description("Bank Charge")]
        Charge = 1,

        [Description("Bank Interest")]
        Interest = 2
    }
}
