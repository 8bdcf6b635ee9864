/*
 * Holds one line of a direct purchase: the parent purchase and item register entry by id and
 * navigation, an optional location, quantity and unit cost as decimals, and manufacturer, model,
 * serial number and remarks text; no line total is stored.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.DirectPurchaseItemAgg
{
    public class DirectPurchaseItem : Entity
    {
        public Guid DirectPurchaseId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public Guid? LocationId { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string SerialNumber { get; set; }

        public string Remarks { get; set; }

        public virtual DirectPurchase DirectPurchase { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }
    }
}
