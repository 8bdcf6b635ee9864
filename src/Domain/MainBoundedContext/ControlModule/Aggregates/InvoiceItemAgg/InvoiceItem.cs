/*
 * Holds one line of an Invoice: the ItemRegister it refers to, the GoodsReceivedNoteItemId it
 * carries, a Quantity, a UnitCost, a stored TotalCost and a byte Status.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InvoiceItemAgg
{
    public class InvoiceItem : Entity
    {
        public Guid InvoiceId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public Guid GoodsReceivedNoteItemId { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        /// <summary>
        /// Stored as given; nothing here derives it from Quantity and UnitCost.
        /// </summary>
        public decimal TotalCost { get; set; }

        public byte Status { get; set; }

        public virtual Invoice Invoice { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }
    }
}
