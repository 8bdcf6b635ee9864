/*
 * Selects every commission link of one refund type by comparing RefundTypeId with the given id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeCommissionAgg
{
    public static class RefundTypeCommissionSpecifications
    {
        public static Specification<RefundTypeCommission> RefundTypeCommissionWithRefundTypeId(Guid refundTypeId)
        {
            return new DirectSpecification<RefundTypeCommission>(c => c.RefundTypeId == refundTypeId);
        }
    }
}
