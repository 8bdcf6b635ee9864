/*
 * Creates a PerformanceMeasure from the given values and calls GenerateNewIdentity on it. IsLocked
 * is not set, so a new measure starts unlocked.
 */
using System;

namespace Domain.MainBoundedContext.HumanResourcesModule.Aggregates.PerformanceMeasureAgg
{
    public static class PerformanceMeasureFactory
    {
        public static PerformanceMeasure CreatePerformanceMeasure(Guid employeeAppraisalPeriodId, Guid performanceObjectiveId, string description, string target, decimal weight, int answerType)
        {
            var performanceMeasure = new PerformanceMeasure
            {
                EmployeeAppraisalPeriodId = employeeAppraisalPeriodId,
                PerformanceObjectiveId = performanceObjectiveId,
                Description = description,
                Target = target,
                Weight = weight,
                AnswerType = answerType,
            };

            // Runs after the initializer. None of the values, weight included, is checked.
            performanceMeasure.GenerateNewIdentity();

            return performanceMeasure;
        }
    }
}
