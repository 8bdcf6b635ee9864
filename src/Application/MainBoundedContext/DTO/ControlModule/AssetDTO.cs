/*
 * Holds one asset for display and transfer, combining its own fields with values copied from its
 * item register entry and that entry's asset type. Only TagNumber carries a validation attribute.
 * FormattedAssetName is computed on each read from two other properties and is not stored.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class AssetDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? GoodsReceivedNoteItemId { get; set; }

        public Guid? GoodsDispatchNoteId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public string ItemRegisterDescription { get; set; }

        /// <summary>
        /// These four account ids are nullable, so callers must handle null for each before using
        /// them.
        /// </summary>
        public Guid? ItemRegisterAssetTypeChartOfAccountId { get; set; }

        public Guid? ItemRegisterAssetTypeAccumulatedDepreciationAccountId { get; set; }

        public Guid? ItemRegisterAssetTypeDepreciationExpenseAccountId { get; set; }

        public Guid? ItemRegisterAssetTypeGainLossAccountId { get; set; }

        /// <summary>
        /// The depreciation method is kept as a plain int here, not an enum.
        /// </summary>
        public int ItemRegisterAssetTypeDepreciationMethod { get; set; }

        public int ItemRegisterAssetTypeUsefulLife { get; set; }

        public double ItemRegisterAssetTypeFactor { get; set; }

        public Guid? SupplierId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? DepartmentId { get; set; }

        public string DepartmentDescription { get; set; }

        public string SerialNumber { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        [Required]
        public string TagNumber { get; set; }

        public decimal PurchasePrice { get; set; }

        public decimal OpeningBookValue { get; set; }

        public decimal CurrentBookValue { get; set; }

        public int UsefulLife { get; set; }

        public decimal ResidualValue { get; set; }

        public Guid? LocationId { get; set; }

        public string Remarks { get; set; }

        public byte Status { get; set; }

        public bool IsFlaggedForDisposal { get; set; }

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Recomputed on every access. E.g. description "Laptop" and tag "T-01" give "Laptop
        /// (T-01)". A null description formats as empty and gives " (T-01)".
        /// </summary>
        public string FormattedAssetName
        {
            get { return string.Format("{0} ({1})", ItemRegisterDescription, TagNumber); }
        }
    }
}
