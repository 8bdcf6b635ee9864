/*
 * Filter returning settlements whose WithdrawalNotificationId equals the given id, so all
 * settlement lines of one notification can be loaded together.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.WithdrawalSettlementAgg
{
    public static class WithdrawalSettlementSpecifications
    {
        public static Specification<WithdrawalSettlement> WithdrawalSettlementWithWithdrawalNotificationId(Guid withdrawalNotificationId)
        {
            return new DirectSpecification<WithdrawalSettlement>(c => c.WithdrawalNotificationId == withdrawalNotificationId);
        }
    }
}
