/*
 * A nullable balance for one month and day, belonging to a spool entry through
 * CustomerAccountBalanceSpoolEntryId. A null value leaves that day without a balance.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg
{
    public class CustomerAccountBalanceSpoolEntryConstituent : Entity
    {
        public Guid CustomerAccountBalanceSpoolEntryId { get; set; }

        public int Month { get; set; }

        public int Day { get; set; }

        public decimal? Balance { get; set; }
    }
}
