/*
 * Entity for an appraisal area with a description, a decimal weight and a lock flag.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformancePillarAgg
{
    public class PerformancePillar : Entity
    {
        public string Description { get; set; }

        public decimal Weight { get; set; }

        /// <summary>
        /// Only Lock and UnLock change it, and it is false on a new pillar.
        /// </summary>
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
