/*
 * Holds one priced line of a Quotation: the ItemRegister quoted, a Quantity, UnitCost, a stored
 * TotalCost and DaysToDeliver, with navigations to the quotation and the item.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.QuotationAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.QuotationItemAgg
{
    public class QuotationItem : Entity
    {
        public Guid QuotationId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public decimal TotalCost { get; set; }

        public int DaysToDeliver { get; set; }

        public virtual Quotation Quotation { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }
    }
}
