/*
 * An income adjustment record with a description, an int type and a lock flag that can be set
 * directly.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.IncomeAdjustmentAgg
{
    public class IncomeAdjustment : Entity
    {
        public string Description { get; set; }

        public int Type { get; set; }

        public bool IsLocked { get; set; }
    }
}
