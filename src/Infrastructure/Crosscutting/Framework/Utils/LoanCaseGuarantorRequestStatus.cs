/*
 * Status of a guarantor request; its one member, Approved, is 0, the default.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanCaseGuarantorRequestStatus
    {
        [Description("Approved")]
        Approved = 0
    }
}
