using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// The product code of a customer account's type; the values are those of <see cref="ProductCode"/>.
    /// </summary>
    public enum CustomerAccountTypeProductCode
    {
        [Description("Savings")]
        Savings = ProductCode.Savings,

        [Description("Loan Product")]
        LoanProduct = ProductCode.Loan,

        [Description("Investment")]
        Investment = ProductCode.Investment
    }
}
