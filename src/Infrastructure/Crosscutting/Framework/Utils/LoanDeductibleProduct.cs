/*
 * Kinds of product a loan deduction relates to, numbered 1 to 3: Savings, Account and FeeIncome.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanDeductibleProduct
    {
        [Description("Savings")]
        Savings = 1,

        [Description("Account")]
        Account = 2,

        [Description("Fee Income")]
        FeeIncome = 3
    }
}
