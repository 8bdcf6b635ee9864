/*
 * Sections a loan product belongs to; Credit takes PrincipalLoanSection.Section1's value, 1, and
 * Foods is 2.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanProductSection
    {
        [Description("Credit")]
        Credit = PrincipalLoanSection.Section1,

        [Description("Foods")]
        Foods = 2
    }
}
