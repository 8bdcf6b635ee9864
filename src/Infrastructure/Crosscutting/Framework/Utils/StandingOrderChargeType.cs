/*
 * How a standing order's charge is set: Fixed (1), LoanPayment (2) or a fixed monthly charge (3).
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum StandingOrderChargeType
    {
        [Description("Fixed")]
        Fixed = 1,

        [Description("Loan Payment")]
        LoanPayment = 2,

        [Description("Charge Per Month As Fixed Amount")]
        ChargePerMonthAsFixedAmount = 3
    }
}
