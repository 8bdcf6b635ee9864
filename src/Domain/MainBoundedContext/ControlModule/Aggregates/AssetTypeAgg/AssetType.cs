/*
 * Describes an asset type: its description, four optional chart-of-account ids (main, accumulated
 * depreciation, depreciation expense, gain or loss) and the depreciation method code, useful life
 * and factor values.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.AssetTypeAgg
{
    public class AssetType : Entity
    {
        public string Description { get; set; }

        public Guid? ChartOfAccountId { get; set; }

        public Guid? AccumulatedDepreciationAccountId { get; set; }

        public Guid? DepreciationExpenseAccountId { get; set; }

        public Guid? GainLossAccountId { get; set; }

        public int DepreciationMethod { get; set; }

        public int UsefulLife { get; set; }

        public double Factor { get; set; }
    }
}
