/*
 * States of a bank reconciliation period, numbered from 1: prepared, or with its close or its
 * un-close authorized.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankReconciliationPeriodStatus
    {
        [Description("Prepared")]
        Prepared = 1,

        [Description("Close Authorized")]
        CloseAuthorized = 2,

        [Description("Un-Close Authorized")]
        UnCloseAuthorized = 3
    }
}
