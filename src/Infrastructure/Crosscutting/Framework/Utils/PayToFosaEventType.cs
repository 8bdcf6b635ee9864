/*
 * Kinds of pay-to-FOSA event: a bank-to-bank reconciliation (1) or an evaluated apportionment (2).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PayToFosaEventType
    {
        [Description("Bank-To-Bank Reconciliation")]
        BankToBankReconciliation = 1,

        [Description("Evaluated Apportionment")]
        EvaluatedApportionment = 2
    }
}
