/*
 * Records one movement of an inventory record: the inventory id, details text, quantity and unit
 * cost, a balance, and source and destination as free text.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryMovementHistoryAgg
{
    public class InventoryMovementHistory : Entity
    {
        public Guid InventoryId { get; set; }

        public string Details { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public decimal Balance { get; set; }

        public string Source { get; set; }

        public string Destination { get; set; }
    }
}
