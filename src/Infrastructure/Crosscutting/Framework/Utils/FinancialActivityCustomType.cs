/*
 * Only custom type is BatchedRefund (1), shown as "Batched Refund".
 */
using System.ComponentModel;

namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum FinancialActivityCustomType
    {
        [Description("Batched Refund")]
        BatchedRefund = 1
    }
}
