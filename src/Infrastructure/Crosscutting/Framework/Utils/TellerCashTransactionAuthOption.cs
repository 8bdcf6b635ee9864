/*
 * The two decisions on a teller cash requisition, labelled just Authorize and Reject.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum TellerCashTransactionAuthOption
    {
        [Description("Authorize")]
        AuthorizeTellerCashRequisition = 1,

        [Description("Reject")]
        RejectTellerCashRequisition = 2
    }
}
