/*
 * A cost distribution rule with a description and a Duration value object. Its lock flag can
 * change only through Lock and UnLock, because the setter is private.
 */
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CostDistributionRuleAgg
{
    public class CostDistributionRule : Entity
    {
        public string Description { get; set; }

        public Duration Duration { get; set; }

        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
