/*
 * Transaction kinds a bank-to-mobile request can ask for, numbered 1 to 7.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BankToMobileTransactionRequest
    {
        /// <summary>
        /// Values start at 1, so a zero from an unset field names no transaction.
        /// </summary>
        [Description("Balance Enquiry")]
        BalanceEnquiry = 1,

        [Description("Mini Statement")]
        MiniStatement = 2,

        [Description("Funds Transfer")]
        FundsTransfer = 3,

        [Description("Withdrawal")]
        Withdrawal = 4,

        [Description("Deposit")]
        Deposit = 5,

        [Description("Loan Application")]
        LoanApplication = 6,

        [Description("Loan Repayment")]
        LoanRepayment = 7
    }
}
