/*
 * One row of a balance spool, with a one-byte status and twelve decimal fields, one for each
 * calendar month. It ties a CustomerAccountBalanceSpool to a CustomerAccount, each by both an id
 * and a navigation property.
 */
using System;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountAgg;
using Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg
{
    public class CustomerAccountBalanceSpoolEntry : Entity
    {
        public Guid CustomerAccountBalanceSpoolId { get; set; }

        public virtual CustomerAccountBalanceSpool CustomerAccountBalanceSpool { get; set; }

        public Guid CustomerAccountId { get; set; }

        public virtual CustomerAccount CustomerAccount { get; set; }

        /// <summary>
        /// The entry specifications compare this with CustomerAccountBalanceSpoolEntryStatus values
        /// cast to byte; for example, Pending marks entries still waiting for their balances.
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// Day-level balances, keyed by month and day, are held separately in
        /// CustomerAccountBalanceSpoolEntryConstituent rows.
        /// </summary>
        public decimal January { get; set; }

        public decimal February { get; set; }

        public decimal March { get; set; }

        public decimal April { get; set; }

        public decimal May { get; set; }

        public decimal June { get; set; }

        public decimal July { get; set; }

        public decimal August { get; set; }

        public decimal September { get; set; }

        public decimal October { get; set; }

        public decimal November { get; set; }

        public decimal December { get; set; }
    }
}
