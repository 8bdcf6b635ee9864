/*
 * Selects every commission link whose PettyCashRequestId equals the given id, giving the
 * commissions attached to that request.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequestCommissionAgg
{
    public static class PettyCashRequestCommissionSpecifications
    {
        public static Specification<PettyCashRequestCommission> PettyCashRequestCommissionWithPettyCashRequestId(Guid pettyCashRequestId)
        {
            return new DirectSpecification<PettyCashRequestCommission>(c => c.PettyCashRequestId == pettyCashRequestId);
        }
    }
}
