/*
 * Creates a PerformanceObjective for a pillar and an employee with the given description, then
 * calls GenerateNewIdentity. The new objective starts unlocked.
 */
using System;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceObjectiveAgg
{
    public static class PerformanceObjectiveFactory
    {
        public static PerformanceObjective CreatePerformanceObjective(Guid performancePillarId, Guid employeeId, string description)
        {
            var performanceObjective = new PerformanceObjective
            {
                PerformancePillarId = performancePillarId,
                EmployeeId = employeeId,
                Description = description,
            };

            // Called once the three values are set. The ids are not checked here.
            performanceObjective.GenerateNewIdentity();

            return performanceObjective;
        }
    }
}
