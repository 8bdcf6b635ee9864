/*
 * Entity for one measure in an appraisal. It points to an appraisal period and a
 * PerformanceObjective, and holds a description, a target, a decimal weight, an answer type and a
 * lock flag.
 */
using System;
using Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceObjectiveAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceMeasureAgg
{
    public class PerformanceMeasure : Entity
    {
        public Guid EmployeeAppraisalPeriodId { get; set; }

        public Guid PerformanceObjectiveId { get; set; }

        public virtual PerformanceObjective PerformanceObjective { get; set; }

        public string Description { get; set; }

        public string Target { get; set; }

        public decimal Weight { get; set; }

        public int AnswerType { get; set; }

        /// <summary>
        /// Can be set only through Lock and UnLock. Each just sets the flag, so repeating either
        /// call changes nothing.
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
