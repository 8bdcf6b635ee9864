/*
 * Whether a bank reconciliation entry is reconciled: 1 for no and 2 for yes.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankReconciliationEntryStatus
    {
        [Description("Unreconciled")]
        Unreconciled = 1,

        [Description("Reconciled")]
        Reconciled = 2
    }
}
