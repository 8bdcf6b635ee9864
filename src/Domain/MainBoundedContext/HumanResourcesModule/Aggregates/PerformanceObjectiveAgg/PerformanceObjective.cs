/*
 * Entity for an employee's objective under a PerformancePillar. It holds both ids, the pillar
 * navigation, a description and a lock flag.
 */
using System;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformancePillarAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceObjectiveAgg
{
    public class PerformanceObjective : Entity
    {
        public Guid PerformancePillarId { get; set; }

        public virtual PerformancePillar PerformancePillar { get; set; }

        public Guid EmployeeId { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Changed only by Lock and UnLock. A new objective starts unlocked.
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
