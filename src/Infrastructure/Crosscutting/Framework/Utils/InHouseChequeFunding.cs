/*
 * Ways an in-house cheque is funded, numbered 1 to 5; GetDescription shows DebitGLAccount as
 * "Debit G/L Account" and the rest with spaces.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum InHouseChequeFunding
    {
        [Description("Debit G/L Account")]
        DebitGLAccount = 1,

        [Description("Cash")]
        Cash = 2,

        [Description("Clearance")]
        Clearance = 3,

        [Description("Third Party Account")]
        ThirdPartyAccount = 4,

        [Description("Loan Disbursement")]
        LoanDisbursement = 5
    }
}
