/*
 * One line of a finance order, with a description, quantity and unit cost, linked to its order by
 * id and navigation property.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetFinanceOrderEntryAgg
{
    public class AssetFinanceOrderEntry : Entity
    {
        public Guid AssetFinanceOrderId { get; set; }

        public string Description { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        public virtual AssetFinanceOrder AssetFinanceOrder { get; set; }
    }
}
