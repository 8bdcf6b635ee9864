/*
 * Holds one depreciation line for an asset: the book value at the start, the depreciable cost, the
 * rate and expense applied, the accumulated depreciation and the ending book value. No value here
 * is computed, so whatever fills the object must set each one.
 */
using System;

namespace Application.MainBoundedContext.DTO.ControlModule
{
    public class AssetDepreciationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid AssetId { get; set; }

        public string AssetTagNumber { get; set; }

        public int Reference { get; set; }

        public decimal BeginningBookValue { get; set; }

        public decimal TotalDepreciableCost { get; set; }

        public decimal DepreciationRate { get; set; }

        public decimal DepreciationExpenses { get; set; }

        public decimal AccumulatedDepreciation { get; set; }

        public decimal EndingBookValue { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
