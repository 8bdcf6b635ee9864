/*
 * Carries one line of an autoshop receivable. It repeats the parent's header fields under
 * AutoshopReceivable-prefixed names, next to the inventory item and an optional category
 * chart-of-account id. It also holds quantity, prices, two descriptions, a reference and a
 * reversal flag.
 */
using System;

namespace Application.MainBoundedContext.DTO.VehicleFleetModule
{
    public class AutoshopReceivableEntryDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid AutoshopReceivableId { get; set; }

        public string AutoshopReceivablePaddedVoucherNumber { get; set; }

        public Guid AutoshopReceivableBranchId { get; set; }

        public Guid AutoshopReceivablePostingPeriodId { get; set; }

        public Guid AutoshopReceivableCustomerAccountId { get; set; }

        public Guid? AutoshopReceivableCostCenterId { get; set; }

        public string AutoshopReceivableRemarks { get; set; }

        public DateTime? AutoshopReceivableValueDate { get; set; }

        public Guid InventoryId { get; set; }

        public Guid? InventoryItemRegisterInventoryCategoryChartOfAccountId { get; set; }

        public decimal Quantity { get; set; }

        public decimal SellingPrice { get; set; }

        /// <summary>
        /// TotalPrice is a field of its own; nothing here computes it from Quantity and
        /// SellingPrice (3 at 150 would be 450), so whoever fills the DTO sets all three.
        /// </summary>
        public decimal TotalPrice { get; set; }

        public string PrimaryDescription { get; set; }

        public string SecondaryDescription { get; set; }

        public string Reference { get; set; }

        public bool IsReversed { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
