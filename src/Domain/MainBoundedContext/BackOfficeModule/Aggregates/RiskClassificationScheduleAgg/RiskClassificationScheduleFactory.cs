/*
 * Builds a new RiskClassificationSchedule with a fresh identity for the given mode, storing the
 * given NumericRange, classification and provisioning. It does not check how the range relates to
 * the mode's other schedule rows.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationScheduleAgg
{
    public static class RiskClassificationScheduleFactory
    {
        public static RiskClassificationSchedule CreateRiskClassificationSchedule(Guid riskClassificationModeId, NumericRange daysPastDue, int classification, double provisioning)
        {
            var riskClassificationSchedule = new RiskClassificationSchedule();

            riskClassificationSchedule.GenerateNewIdentity();

            riskClassificationSchedule.RiskClassificationModeId = riskClassificationModeId;

            riskClassificationSchedule.DaysPastDue = daysPastDue;

            riskClassificationSchedule.Classification = classification;

            riskClassificationSchedule.Provisioning = provisioning;

            return riskClassificationSchedule;
        }
    }
}
