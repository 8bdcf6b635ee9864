/*
 * Persistent schedule row of a risk classification mode, pairing a days-past-due NumericRange with
 * an integer classification and a double provisioning value.
 */
using System;
using Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationModeAgg;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RiskClassificationScheduleAgg
{
    public class RiskClassificationSchedule : Entity
    {
        public Guid RiskClassificationModeId { get; set; }

        public virtual RiskClassificationMode RiskClassificationMode { get; set; }

        public virtual NumericRange DaysPastDue { get; set; }

        public int Classification { get; set; }

        public double Provisioning { get; set; }
    }
}
