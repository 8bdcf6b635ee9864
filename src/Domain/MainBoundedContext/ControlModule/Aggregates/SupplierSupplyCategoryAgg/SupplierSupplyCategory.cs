/*
 * Links one supplier to one supply category, by ids and by navigation properties.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplierAgg;
using Domain.MainBoundedContext.ControlModule.Aggregates.SupplyCategoryAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.SupplierSupplyCategoryAgg
{
    public class SupplierSupplyCategory : Entity
    {
        /// <summary>
        /// Each link holds a single pair; a supplier in several categories needs one link per
        /// category.
        /// </summary>
        public Guid SupplierId { get; set; }

        public Guid SupplyCategoryId { get; set; }

        public virtual Supplier Supplier { get; set; }

        public virtual SupplyCategory SupplyCategory { get; set; }
    }
}
