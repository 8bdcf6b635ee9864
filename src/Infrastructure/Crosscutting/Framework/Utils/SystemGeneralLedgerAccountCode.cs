/*
 * Two system general ledger account codes, each paired with a readable label through a Description
 * attribute.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum SystemGeneralLedgerAccountCode
    {
        [Description("FOSA Settlement Account")]
        FosaSettlementAccount = 1,

        [Description("Accounts Pay - Bank Deposits Control")]
        AccountsPay_BankDepositsControl = 2
    }
}
