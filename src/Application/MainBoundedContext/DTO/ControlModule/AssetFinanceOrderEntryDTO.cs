/*
 * Holds one line of an asset finance order. Its total is derived from quantity and unit cost
 * rather than stored.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class AssetFinanceOrderEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public string Description { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitCost { get; set; }

        /// <summary>
        /// Recomputed on each read. E.g. 2.5 × 40.00 = 100.000. A product beyond the decimal range
        /// throws OverflowException.
        /// </summary>
        public decimal TotalCost
        {
            get { return Quantity * UnitCost; }
        }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
