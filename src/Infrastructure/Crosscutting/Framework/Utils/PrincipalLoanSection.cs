/*
 * Principal loan sections; Section1 (1) supplies the value of LoanProductSection.Credit.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PrincipalLoanSection
    {
        [Description("Section 1")]
        Section1 = 1
    }
}
