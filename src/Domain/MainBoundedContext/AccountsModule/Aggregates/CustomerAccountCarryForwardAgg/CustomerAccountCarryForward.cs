using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountCarryForwardAgg
{
    /// <summary>
    /// An amount carried forward on a customer account, saved together with a bulk of journals.
    /// </summary>
    public class CustomerAccountCarryForward : Entity
    {
        public Guid CustomerAccountId { get; set; }

        public decimal Amount { get; set; }

        public string Reference { get; set; }
    }
}
