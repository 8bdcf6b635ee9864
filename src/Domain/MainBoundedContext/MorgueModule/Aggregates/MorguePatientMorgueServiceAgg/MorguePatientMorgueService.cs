/*
 * Links a morgue service to a patient by their ids and stores a decimal Multiplier with the link.
 * Only the service side has a navigation property.
 */
using System;
using Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorguePatientMorgueServiceAgg
{
    public class MorguePatientMorgueService : Entity
    {
        public Guid MorguePatientId { get; set; }

        public Guid MorgueServiceId { get; set; }

        public virtual MorgueService MorgueService { get; set; }

        public decimal Multiplier { get; set; }
    }
}
