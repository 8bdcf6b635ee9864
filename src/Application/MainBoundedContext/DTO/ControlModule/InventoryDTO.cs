/*
 * Holds one inventory stock record for an item register entry. It carries an optional supplier and
 * received-goods link, its own unit price beside the register's estimated unit cost, the quantity
 * held, and the category's two account ids.
 */
using System;
using System.Collections.Generic;
using Application.MainBoundedContext.DTO;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class InventoryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid ItemRegisterId { get; set; }

        public Guid? SupplierId { get; set; }

        public Guid? GoodsReceivedNoteItemId { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// UnitPrice belongs to this stock record and is separate from
        /// ItemRegisterEstimatedUnitCost; neither is derived from the other here.
        /// </summary>
        public decimal UnitPrice { get; set; }

        public string ItemRegisterDescription { get; set; }

        public decimal ItemRegisterEstimatedUnitCost { get; set; }

        public Guid? ItemRegisterInventoryCategoryChartOfAccountId { get; set; }

        public Guid? ItemRegisterInventoryCategoryExpenseChartOfAccountId { get; set; }

        public decimal Quantity { get; set; }

        public string Remarks { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
