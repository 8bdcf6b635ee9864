/*
 * Kinds of loan appraisal factor; only one, MonthlyCharge (1), is defined.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum LoanAppraisalFactorType
    {
        [Description("Monthly Charge")]
        MonthlyCharge = 1
    }
}
