using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Extensions
{
    /// <summary>
    /// The kinds of account that earn interest, by their product code (as ProductCode numbers them). Not in Utils, where
    /// files that also use the CustomerAccountType value object would find two types of the name.
    /// </summary>
    public enum CustomerAccountType
    {
        [Description("Savings")]
        Savings = 1,

        [Description("Deposit")]
        Deposit = 7
    }
}
