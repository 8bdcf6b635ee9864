using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryAgg
{
    /// <summary>
    /// What the stores services of the control module keep on an inventory record.
    /// </summary>
    public partial class Inventory
    {
        public Guid? SupplierId { get; set; }

        public Guid? GoodsReceivedNoteItemId { get; set; }

        public string Model { get; set; }

        public decimal UnitPrice { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }
    }
}
