/*
 * Finance order entity naming a supplier, an optional loan disbursement queue entry, a description
 * and a document reference number.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderAgg
{
    public class AssetFinanceOrder : Entity
    {
        public Guid SupplierId { get; set; }

        public Guid? LoanDisbursementQueueId { get; set; }

        public string Description { get; set; }

        public string DocumentReferenceNumber { get; set; }
    }
}
