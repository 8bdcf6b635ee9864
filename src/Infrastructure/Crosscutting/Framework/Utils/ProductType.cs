using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    /// <summary>
    /// The kind of product a customer account is opened on; the values are those of <see cref="ProductCode"/>.
    /// </summary>
    public enum ProductType
    {
        [Description("Savings")]
        Savings = ProductCode.Savings,

        [Description("Loan")]
        Loan = ProductCode.Loan,

        [Description("Investment")]
        Investment = ProductCode.Investment
    }
}
