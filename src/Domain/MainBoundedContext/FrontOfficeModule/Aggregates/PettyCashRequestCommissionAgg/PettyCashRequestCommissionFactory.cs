/*
 * Creates the link between a petty cash request and a commission from the two ids and calls
 * GenerateNewIdentity before returning it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashRequestCommissionAgg
{
    public static class PettyCashRequestCommissionFactory
    {
        public static PettyCashRequestCommission CreatePettyCashRequestCommission(Guid pettyCashRequestId, Guid commissionId)
        {
            var bankersChequeCommission = new PettyCashRequestCommission { PettyCashRequestId = pettyCashRequestId, CommissionId = commissionId };

            bankersChequeCommission.GenerateNewIdentity();

            return bankersChequeCommission;
        }
    }
}
