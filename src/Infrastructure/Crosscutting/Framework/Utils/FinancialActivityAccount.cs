/*
 * Only financial activity account is LoanApplication, numbered 1.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum FinancialActivityAccount
    {
        [Description("Loan Application")]
        LoanApplication = 1
    }
}
