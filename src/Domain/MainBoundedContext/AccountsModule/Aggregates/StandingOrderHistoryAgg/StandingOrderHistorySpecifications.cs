/*
 * Builds specifications that select a standing order's execution records by order, by the
 * originating transaction, or by order within a date window.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.StandingOrderHistoryAgg
{
    public static class StandingOrderHistorySpecifications
    {
        public static Specification<StandingOrderHistory> StandingOrderHistoryWithStandingOrderId(Guid standingOrderId)
        {
            return new DirectSpecification<StandingOrderHistory>(c => c.StandingOrderId == standingOrderId);
        }

        /// <summary>
        /// The Guid argument is compared with the nullable TransactionOriginIdentifier, so records
        /// that have no origin never match.
        /// </summary>
        public static Specification<StandingOrderHistory> StandingOrderHistoryWithTransactionOriginIdentifier(Guid transactionOriginIdentifier)
        {
            return new DirectSpecification<StandingOrderHistory>(c => c.TransactionOriginIdentifier == transactionOriginIdentifier);
        }

        /// <summary>
        /// The order's executions from startDate to endDate that were not disregarded.
        /// </summary>
        public static Specification<StandingOrderHistory> StandingOrderHistoryWithDateRange(Guid standingOrderId, DateTime startDate, DateTime endDate)
        {
            // Both bounds are inclusive and compare the full CreatedDate, time included. An
            // endDate at midnight therefore leaves out records made later that same day.
            return new DirectSpecification<StandingOrderHistory>(c => c.StandingOrderId == standingOrderId && !c.Disregard && c.CreatedDate >= startDate && c.CreatedDate <= endDate);
        }
    }
}
