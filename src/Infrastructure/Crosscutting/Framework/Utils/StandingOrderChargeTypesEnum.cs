/*
 * Standing order charge types; only LoanRepayment (1) is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum StandingOrderChargeTypesEnum
    {
        [Description("Loan Repayment")]
        LoanRepayment = 1
    }
}
