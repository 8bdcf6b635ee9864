/*
 * Records one depreciation entry for an asset: book value at the start and end, depreciable cost,
 * rate, the expense for this entry and the running accumulated total.
 */
using System;
using Domain.MainBoundedContext.ControlModule.Aggregates.AssetAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetDepreciationAgg
{
    public class AssetDepreciation : Entity
    {
        public Guid AssetId { get; set; }

        /// <summary>
        /// AssetDepreciationFactory does not set Reference.
        /// </summary>
        public int Reference { get; set; }

        public decimal BeginningBookValue { get; set; }

        public decimal TotalDepreciableCost { get; set; }

        public decimal DepreciationRate { get; set; }

        public decimal DepreciationExpenses { get; set; }

        public decimal AccumulatedDepreciation { get; set; }

        public decimal EndingBookValue { get; set; }

        public virtual Asset Asset { get; set; }
    }
}
