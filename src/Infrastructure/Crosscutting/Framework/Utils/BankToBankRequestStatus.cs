/*
 * States of a bank-to-bank request, numbered 1 to 5. Three pending stages (match, reconciliation
 * and verification) come before Posted, and ExceptionRaised is last.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankToBankRequestStatus
    {
        [Description("Pending Match")]
        PendingMatch = 1,

        [Description("Pending Reconciliation")]
        PendingReconciliation = 2,

        [Description("Pending Verification")]
        PendingVerification = 3,

        [Description("Posted")]
        Posted = 4,

        [Description("Exception Raised")]
        ExceptionRaised = 5
    }
}
