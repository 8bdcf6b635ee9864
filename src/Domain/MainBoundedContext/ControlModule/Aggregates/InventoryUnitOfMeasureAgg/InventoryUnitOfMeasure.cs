/*
 * Stores a unit of measure: a Description, a decimal Contains quantity and an integer BaseUnits
 * count.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryUnitOfMeasureAgg
{
    public class InventoryUnitOfMeasure : Entity
    {
        public string Description { get; set; }

        public decimal Contains { get; set; }

        public int BaseUnits { get; set; }
    }
}
