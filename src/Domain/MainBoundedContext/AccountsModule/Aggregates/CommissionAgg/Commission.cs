/*
 * Commission settings for how a charge is computed: a charge type code, a percentage, a fixed
 * amount, a maximum charge and a rounding code, plus splits naming chart-of-accounts entries.
 */
using System;
using System.Collections.Generic;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CommissionAgg
{
    public class Commission : Entity
    {
        /// <summary>
        /// Starting with an empty HashSet means CommissionSplits is not null on a new object, so
        /// splits can be added without a null check.
        /// </summary>
        public Commission()
        {
            CommissionSplits = new HashSet<CommissionSplit>();
        }

        public virtual ICollection<CommissionSplit> CommissionSplits { get; set; }

        public string Description { get; set; }

        public int ChargeType { get; set; }

        public decimal ChargePercentage { get; set; }

        public decimal ChargeFixedAmount { get; set; }

        public decimal MaximumCharge { get; set; }

        public int RoundingType { get; set; }

        public bool IsLocked { get; set; }
    }
}
