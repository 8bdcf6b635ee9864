/*
 * Carries one requisition line with its parent's ReferenceNumber and the item's description beside
 * their ids. QuantityReceived is not checked against Quantity here; that rule sits in
 * RequisitionItemBindingModel.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class RequisitionItemDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid RequisitionId { get; set; }

        public int RequisitionReferenceNumber { get; set; }

        public Guid ItemRegisterId { get; set; }

        public string ItemRegisterDescription { get; set; }

        public decimal Quantity { get; set; }

        public decimal QuantityReceived { get; set; }

        public byte Status { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
