/*
 * Selects every schedule row of one risk classification mode by RiskClassificationModeId, so all
 * rows of a mode can be loaded together.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationScheduleAgg
{
    public static class RiskClassificationScheduleSpecifications
    {
        public static Specification<RiskClassificationSchedule> RiskClassificationScheduleWithRiskClassificationModeId(Guid riskClassificationModeId)
        {
            return new DirectSpecification<RiskClassificationSchedule>(c => c.RiskClassificationModeId == riskClassificationModeId);
        }
    }
}
