/*
 * Carries a supplier type with a required Description and two optional ledger account ids, either
 * of which may be null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class SupplierTypeDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        [Required]
        public string Description { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? GoodsReceivedNotInvoicedChartOfAccountId { get; set; }
    }
}
