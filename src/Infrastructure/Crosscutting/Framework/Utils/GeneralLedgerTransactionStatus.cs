/*
 * Only status is ForBankReconciliation (1), shown as "For Bank Reconciliation".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GeneralLedgerTransactionStatus
    {
        [Description("For Bank Reconciliation")]
        ForBankReconciliation = 1
    }
}
