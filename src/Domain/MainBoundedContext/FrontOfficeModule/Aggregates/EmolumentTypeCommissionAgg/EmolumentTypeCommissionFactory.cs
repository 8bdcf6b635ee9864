/*
 * Creates the link between an emolument type and a commission from the two ids and calls
 * GenerateNewIdentity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeCommissionAgg
{
    public static class EmolumentTypeCommissionFactory
    {
        public static EmolumentTypeCommission CreateEmolumentTypeCommission(Guid emolumentTypeId, Guid commissionId)
        {
            var emolumentTypeCommission = new EmolumentTypeCommission { EmolumentTypeId = emolumentTypeId, CommissionId = commissionId };

            emolumentTypeCommission.GenerateNewIdentity();

            return emolumentTypeCommission;
        }
    }
}
