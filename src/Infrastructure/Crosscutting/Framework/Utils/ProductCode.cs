/*
 * Product codes with aliases: FosaAccount and SavingsProduct equal Savings (1), LendingProduct and
 * LoanAccount equal Loan (2), and ClearingAccount and InvestmentProduct equal Investment (3).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ProductCode
    {
        [Description("Savings")]
        Savings = 1,

        [Description("Loan")]
        Loan = 2,

        [Description("Investment")]
        Investment = 3,

        [Description("FOSA Account")]
        FosaAccount = Savings,

        [Description("Clearing Account")]
        ClearingAccount = Investment,

        /// <summary>
        /// Codes 4 and 5 are unused; the remaining distinct values are Capital (6), Deposit (7) and
        /// AccountProduct (8).
        /// </summary>
        [Description("Capital")]
        Capital = 6,

        [Description("Deposit")]
        Deposit = 7,

        [Description("Account Product")]
        AccountProduct = 8,

        [Description("Savings Product")]
        SavingsProduct = Savings,

        [Description("Lending Product")]
        LendingProduct = Loan,

        [Description("Loan Account")]
        LoanAccount = Loan,

        [Description("Investment Product")]
        InvestmentProduct = Investment
    }
}
