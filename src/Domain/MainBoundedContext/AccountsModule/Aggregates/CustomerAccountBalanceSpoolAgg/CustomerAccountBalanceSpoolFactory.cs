/*
 * Creates a spool from a posting period id, a statistic code, a duration, a date filter code and a
 * reference, and generates its identity.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolAgg
{
    public static class CustomerAccountBalanceSpoolFactory
    {
        /// <summary>
        /// The integer codes are not checked against their enums here, so a code that is out of
        /// range is first noticed when a description property casts it.
        /// </summary>
        public static CustomerAccountBalanceSpool CreateCustomerAccountBalanceSpool(Guid postingPeriodId, int statistic, Duration duration, int dateFilter, string reference)
        {
            var customerAccountBalanceSpool = new CustomerAccountBalanceSpool
            {
                PostingPeriodId = postingPeriodId,
                Statistic = statistic,
                Duration = duration,
                DateFilter = dateFilter,
                Reference = reference
            };

            customerAccountBalanceSpool.GenerateNewIdentity();

            return customerAccountBalanceSpool;
        }
    }
}
