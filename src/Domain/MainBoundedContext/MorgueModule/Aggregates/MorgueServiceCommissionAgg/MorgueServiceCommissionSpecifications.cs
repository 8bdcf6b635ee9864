/*
 * Provides the filter that selects every commission link whose MorgueServiceId equals the given
 * id, for listing the commissions of one service.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceCommissionAgg
{
    public static class MorgueServiceCommissionSpecifications
    {
        public static Specification<MorgueServiceCommission> MorgueServiceCommissionWithMorgueServiceId(Guid morgueServiceId)
        {
            return new DirectSpecification<MorgueServiceCommission>(c => c.MorgueServiceId == morgueServiceId);
        }
    }
}
