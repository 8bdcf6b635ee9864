/*
 * Holds one band of a risk classification mode, bounded by days past due, with its classification
 * and provisioning figure.
 */
using System;

namespace Application.MainBoundedContext.DTO.BackOfficeModule
{
    public class RiskClassificationScheduleDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RiskClassificationModeId { get; set; }

        public string RiskClassificationModeDescription { get; set; }

        public decimal RiskClassificationModeNegligibleBalance { get; set; }

        /// <summary>
        /// Both limits are plain ints, and nothing here checks that the lower limit is at most the
        /// upper one.
        /// </summary>
        public int DaysPastDueLowerLimit { get; set; }

        public int DaysPastDueUpperLimit { get; set; }

        public int Classification { get; set; }

        public double Provisioning { get; set; }
    }
}
