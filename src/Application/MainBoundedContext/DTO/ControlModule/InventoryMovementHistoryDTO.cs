/*
 * Holds one movement of an inventory record, with quantity, unit cost, the resulting Balance and
 * free-text source and destination. Balance is stored as given, not computed from other entries.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InventoryMovementHistoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid InventoryId { get; set; }

        public string Details { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public decimal Balance { get; set; }

        public string Source { get; set; }

        public string Destination { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
