/*
 * LoanProduct takes ProductCode.Loan's value, 2, so the two convert by cast.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ProductsEnum
    {
        [Description("Loan Product")]
        LoanProduct = ProductCode.Loan
    }
}
