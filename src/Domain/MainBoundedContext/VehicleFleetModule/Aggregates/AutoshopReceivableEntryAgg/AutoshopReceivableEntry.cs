/*
 * One line of a receivable: an inventory item with quantity, selling price, descriptions, a
 * reference and a reversal flag. The line is linked to its parent by AutoshopReceivableId and its
 * navigation property.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.InventoryAgg;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableEntryAgg
{
    public class AutoshopReceivableEntry : Entity
    {
        /// <summary>
        /// The id and the AutoshopReceivable navigation refer to the same parent. The factory sets
        /// only the id.
        /// </summary>
        public Guid AutoshopReceivableId { get; set; }

        public virtual AutoshopReceivable AutoshopReceivable { get; set; }

        public Guid InventoryId { get; set; }

        public virtual Inventory Inventory { get; set; }

        public decimal Quantity { get; set; }

        public decimal SellingPrice { get; set; }

        public decimal TotalPrice
        {
            // TotalPrice is computed on each read and not stored: a quantity of 2.5 at 400 gives
            // 1000. IsReversed does not change it.
            get { return Quantity * SellingPrice; }
        }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public bool IsReversed { get; set; }
    }
}
