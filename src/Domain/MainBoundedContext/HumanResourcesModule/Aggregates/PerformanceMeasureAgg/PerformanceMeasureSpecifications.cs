/*
 * Specifications over performance measures. One is a case-insensitive text search over the measure
 * and its objective. The other two find an employee's measures through the linked
 * PerformanceObjective, because a measure stores no employee id itself.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceMeasureAgg
{
    public static class PerformanceMeasureSpecifications
    {
        public static Specification<PerformanceMeasure> FullText(string text)
        {
            // Blank text matches every measure rather than none.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PerformanceMeasure>();

            text = text.Trim().ToLower();

            return new DirectSpecification<PerformanceMeasure>(x => x.Description.ToLower().Contains(text) || x.Target.ToLower().Contains(text)
                || x.PerformanceObjective.Description.ToLower().Contains(text));
        }

        /// <summary>
        /// Both conditions go through PerformanceObjective: the pillar is the objective's pillar
        /// and the employee is the objective's owner.
        /// </summary>
        public static Specification<PerformanceMeasure> PerformancePillarWithEmployeeId(Guid performancePillarId, Guid employeeId)
        {
            return new DirectSpecification<PerformanceMeasure>(x => x.PerformanceObjective.PerformancePillarId == performancePillarId && x.PerformanceObjective.EmployeeId == employeeId);
        }

        /// <summary>
        /// The period id is the measure's own, but the employee still comes from the objective.
        /// </summary>
        public static Specification<PerformanceMeasure> EmployeeAppraisalPeriodWithEmployeeId(Guid employeeAppraisalPeriodId, Guid employeeId)
        {
            return new DirectSpecification<PerformanceMeasure>(x => x.EmployeeAppraisalPeriodId == employeeAppraisalPeriodId && x.PerformanceObjective.EmployeeId == employeeId);
        }
    }
}
