/*
 * A levy with a charge type, a percentage held as a double and a fixed amount held as a decimal,
 * and LevySplits, which the constructor starts empty so splits can be added directly.
 */
using System;
using System.Collections.Generic;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.LevyAgg
{
    public class Levy : Entity
    {
        public Levy()
        {
            LevySplits = new HashSet<LevySplit>();
        }

        public virtual ICollection<LevySplit> LevySplits { get; set; }

        public string Description { get; set; }

        public int ChargeType { get; set; }

        public double ChargePercentage { get; set; }

        public decimal ChargeFixedAmount { get; set; }

        public bool IsLocked { get; set; }
    }
}
