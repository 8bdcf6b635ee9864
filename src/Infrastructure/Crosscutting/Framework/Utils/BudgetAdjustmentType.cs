/*
 * Direction of a budget adjustment: Debit is 1, Credit is 2.
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum BudgetAdjustmentType
    {
        [Description("Debit")]
        Debit = 1,

        [Description("Credit")]
        Credit = 2
    }
}
