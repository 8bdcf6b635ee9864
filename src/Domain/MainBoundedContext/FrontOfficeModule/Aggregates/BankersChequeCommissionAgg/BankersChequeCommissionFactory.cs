/*
 * Creates a cheque book to commission link from the two ids and calls GenerateNewIdentity on it.
 */
using System;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeCommissionAgg
{
    public static class BankersChequeCommissionFactory
    {
        public static BankersChequeCommission CreateBankersChequeCommission(Guid bankersChequeBookId, Guid commissionId)
        {
            var bankersChequeCommission = new BankersChequeCommission { BankersChequeBookId = bankersChequeBookId, CommissionId = commissionId };

            bankersChequeCommission.GenerateNewIdentity();

            return bankersChequeCommission;
        }
    }
}
