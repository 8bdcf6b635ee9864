/*
 * Only charge section is LoanProduct (1), shown as "Loan Product".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum KnownChargeSection
    {
        [Description("Loan Product")]
        LoanProduct = 1
    }
}
