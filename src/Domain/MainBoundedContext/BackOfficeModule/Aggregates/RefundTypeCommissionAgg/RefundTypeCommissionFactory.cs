/*
 * Creates a RefundTypeCommission with a fresh identity linking the given refund type and
 * commission ids, without checking that either exists.
 */
using System;

namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeCommissionAgg
{
    public static class RefundTypeCommissionFactory
    {
        public static RefundTypeCommission CreateRefundTypeCommission(Guid refundTypeId, Guid commissionId)
        {
            var refundTypeCommission = new RefundTypeCommission();

            refundTypeCommission.GenerateNewIdentity();

            refundTypeCommission.RefundTypeId = refundTypeId;

            refundTypeCommission.CommissionId = commissionId;

            return refundTypeCommission;
        }
    }
}
