/*
 * Holds one purchase order line with its order's reference number, item register entry, optional
 * quotation line link, ordered and supplied quantities, unit cost, a stored total and a byte
 * Status.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class PurchaseOrderItemDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid PurchaseOrderId { get; set; }

        public int PurchaseOrderReferenceNumber { get; set; }

        public Guid ItemRegisterId { get; set; }

        public string ItemRegisterDescription { get; set; }

        public Guid? QuotationItemId { get; set; }

        public decimal Quantity { get; set; }

        public decimal QuantitySupplied { get; set; }

        public decimal UnitCost { get; set; }

        /// <summary>
        /// Stored as given, not computed from Quantity and UnitCost as on
        /// AssetFinanceOrderEntryDTO.
        /// </summary>
        public decimal TotalCost { get; set; }

        public byte Status { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
