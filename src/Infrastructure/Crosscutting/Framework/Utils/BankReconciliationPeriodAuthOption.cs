/*
 * Authorization actions on a bank reconciliation period: close it or undo the closing.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankReconciliationPeriodAuthOption
    {
        [Description("Close")]
        Close = 1,

        [Description("Un-Close")]
        UnClose = 2
    }
}
