/*
 * Searches performance objectives case-insensitively by their own description or their pillar's. A
 * variant first narrows the results to one employee.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceObjectiveAgg
{
    public static class PerformanceObjectiveSpecifications
    {
        public static Specification<PerformanceObjective> FullText(string text, int performanceObjectiveFilter)
        {
            // Blank or whitespace text matches every objective.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<PerformanceObjective>();

            text = text.Trim().ToLower();

            return new DirectSpecification<PerformanceObjective>(x => x.Description.ToLower().Contains(text) || x.PerformancePillar.Description.ToLower().Contains(text));
        }

        public static Specification<PerformanceObjective> FullTextWithEmployeeId(Guid employeeId, string text)
        {
            // Passes 0 as the filter. With blank text, this leaves only the employee condition
            // joined to the match-all default.
            return new DirectSpecification<PerformanceObjective>(x => x.EmployeeId == employeeId) & FullText(text, 0);
        }
    }
}
