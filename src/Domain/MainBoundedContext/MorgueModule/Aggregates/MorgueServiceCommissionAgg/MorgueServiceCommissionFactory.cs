/*
 * Creates a service-to-commission link from the two ids and assigns it a new identity. It does not
 * check whether the same pair already exists.
 */
using System;

namespace Domain.MainBoundedContext.MorgueModule.Aggregates.MorgueServiceCommissionAgg
{
    public static class MorgueServiceCommissionFactory
    {
        public static MorgueServiceCommission CreateMorgueServiceCommission(Guid morgueServiceId, Guid commissionId)
        {
            var morgueServiceCommission = new MorgueServiceCommission { MorgueServiceId = morgueServiceId, CommissionId = commissionId };

            morgueServiceCommission.GenerateNewIdentity();

            return morgueServiceCommission;
        }
    }
}
