/*
 * Holds one line of a requisition: the item register entry asked for, the quantity requested and
 * received, a status byte, and navigation properties to both parents.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.RequisitionItemAgg
{
    public class RequisitionItem : Entity
    {
        public Guid RequisitionId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public decimal Quantity { get; set; }

        /// <summary>
        /// QuantityReceived is tracked separately from Quantity, and nothing in this class keeps it
        /// at or below Quantity.
        /// </summary>
        public decimal QuantityReceived { get; set; }

        public byte Status { get; set; }

        public virtual Requisition Requisition { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }
    }
}
