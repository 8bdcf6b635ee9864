/*
 * Journal types 1 to 3: AccountFinancial, AccountInterestCharged and
 * AccountScheduledPrincipalLoan, each shown by GetDescription with spaces between words.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum JournalType
    {
        [Description("Account Financial")]
        AccountFinancial = 1,

        [Description("Account Interest Charged")]
        AccountInterestCharged = 2,

        [Description("Account Scheduled Principal Loan")]
        AccountScheduledPrincipalLoan = 3
    }
}
