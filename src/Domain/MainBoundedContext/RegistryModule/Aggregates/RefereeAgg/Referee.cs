/*
 * Data holder linking a customer to a witness by their ids, with free-text remarks.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.RefereeAgg
{
    public class Referee : Entity
    {
        public Guid CustomerId { get; set; }

        public Guid WitnessId { get; set; }

        public string Remarks { get; set; }
    }
}
