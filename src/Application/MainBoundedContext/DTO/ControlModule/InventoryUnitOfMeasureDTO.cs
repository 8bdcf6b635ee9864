/*
 * Holds a stored unit of measure. Contains is a decimal while BaseUnits is an int, and neither is
 * derived from the other here.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InventoryUnitOfMeasureDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public decimal Contains { get; set; }

        public int BaseUnits { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
