/*
 * Creates one leaf of a cheque book with its number and the Vacant status, then calls
 * GenerateNewIdentity on it.
 */
using System;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeLeafAgg
{
    public static class BankersChequeLeafFactory
    {
        public static BankersChequeLeaf CreateBankersChequeLeaf(Guid bankersChequeBookId, int leafNumber)
        {
            // Only book id, number and status are set, so payee, reference and the written and
            // printed details stay null and Amount stays 0.
            var bankersChequeLeaf = new BankersChequeLeaf
            {
                BankersChequeBookId = bankersChequeBookId,
                LeafNumber = leafNumber,
                Status = (byte)BankersChequeLeafStatus.Vacant
            };

            bankersChequeLeaf.GenerateNewIdentity();

            return bankersChequeLeaf;
        }
    }
}
