/*
 * Creates a finance order for a supplier, generates its identity, then sets the queue id and
 * description. DocumentReferenceNumber is left unset.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderAgg
{
    public static class AssetFinanceOrderFactory
    {
        public static AssetFinanceOrder CreateAssetFinanceOrder(Guid supplierId, Guid? loanDisbursementQueueId, string description)
        {
            var assetFinanceOrder = new AssetFinanceOrder();

            assetFinanceOrder.GenerateNewIdentity();

            assetFinanceOrder.SupplierId = supplierId;

            // A null queue id is accepted and stored as null.
            assetFinanceOrder.LoanDisbursementQueueId = loanDisbursementQueueId;

            assetFinanceOrder.Description = description;

            return assetFinanceOrder;
        }
    }
}
