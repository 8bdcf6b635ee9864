/*
 * The two kinds of cash variance: a financial shortage or a financial excess.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum VarianceType
    {
        [Description("Financial Shortage")]
        FinancialShortage = 1,

        [Description("Financial Excess")]
        FinancialExcess = 2
    }
}
