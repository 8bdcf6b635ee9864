using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.DividendComputationAgg
{
    /// <summary>
    /// A member's dividend for a posting period, as computed at the end of the year.
    /// </summary>
    public class DividendComputation : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        public Guid PostingPeriodId { get; set; }

        public decimal Amount { get; set; }
    }
}
