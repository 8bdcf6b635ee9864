/*
 * Fixed-asset entity recording where an asset came from and where it is held, its cost and
 * depreciation inputs, a status byte and a disposal flag. Its four account-id properties read
 * through to the item register's asset type. The disposal flag has a private setter and changes
 * only through FlagForDisposal and UnFlagForDisposal.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetAgg
{
    public class Asset : Entity
    {
        public Guid? GoodsReceivedNoteItemId { get; set; }

        public Guid? GoodsDispatchNoteId { get; set; }

        public Guid ItemRegisterId { get; set; }

        public Guid? SupplierId { get; set; }

        public Guid BranchId { get; set; }

        public Guid? DepartmentId { get; set; }

        public string SerialNumber { get; set; }

        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string TagNumber { get; set; }

        public decimal PurchasePrice { get; set; }

        public decimal OpeningBookValue { get; set; }

        public int UsefulLife { get; set; }

        public decimal ResidualValue { get; set; }

        public Guid? LocationId { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// AssetFactory narrows an int to this byte, and the specifications compare it with
        /// AssetStatus values.
        /// </summary>
        public byte Status { get; set; }

        public virtual ItemRegister ItemRegister { get; set; }

        public bool IsFlaggedForDisposal { get; private set; }

        /// <summary>
        /// Returns null when ItemRegister or its AssetType is not set or not loaded. Callers must
        /// handle a missing account, since no exception is raised.
        /// </summary>
        public Guid? ChartOfAccountId
        {
            get { return ItemRegister != null && ItemRegister.AssetType != null ? ItemRegister.AssetType.ChartOfAccountId : null; }
        }

        public Guid? AccumulatedDepreciationAccountId
        {
            get { return ItemRegister != null && ItemRegister.AssetType != null ? ItemRegister.AssetType.AccumulatedDepreciationAccountId : null; }
        }

        public Guid? DepreciationExpenseAccountId
        {
            get { return ItemRegister != null && ItemRegister.AssetType != null ? ItemRegister.AssetType.DepreciationExpenseAccountId : null; }
        }

        public Guid? GainLossAccountId
        {
            get { return ItemRegister != null && ItemRegister.AssetType != null ? ItemRegister.AssetType.GainLossAccountId : null; }
        }

        public void FlagForDisposal()
        {
            IsFlaggedForDisposal = true;
        }

        public void UnFlagForDisposal()
        {
            IsFlaggedForDisposal = false;
        }
    }
}
