/*
 * Holds one product setting that may point at a savings product, an investment product or neither,
 * with a type, minimum contribution, priority and statutory flag; only Lock and UnLock change its
 * lock state.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleFleetProductAgg
{
    public class VehicleFleetProduct : Entity
    {
        public Guid? SavingsProductId { get; set; }

        public Guid? InvestmentProductId { get; set; }

        public int ProductType { get; set; }

        public string Description { get; set; }

        public decimal MinimumContribution { get; set; }

        public int Priority { get; set; }

        public bool IsStatutory { get; set; }

        /// <summary>
        /// The private setter keeps code outside the class from assigning the flag directly.
        /// </summary>
        public bool IsLocked { get; private set; }

        public void Lock()
        {
            IsLocked = true;
        }

        public void UnLock()
        {
            IsLocked = false;
        }
    }
}
