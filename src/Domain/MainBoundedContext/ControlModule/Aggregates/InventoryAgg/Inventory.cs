/*
 * Declares the shared part of the partial Inventory entity: item register id, quantity and
 * remarks.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryAgg
{
    public partial class Inventory : Entity
    {
        public Guid ItemRegisterId { get; set; }

        public decimal Quantity { get; set; }

        public string Remarks { get; set; }
    }
}
