/*
 * Links one vehicle to one fleet product, with an optional customer account, a contribution amount
 * and remarks.
 */
using System;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleAgg;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleFleetProductAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleProductAgg
{
    public class VehicleProduct : Entity
    {
        public Guid VehicleId { get; set; }

        public virtual Vehicle Vehicle { get; set; }

        public Guid VehicleFleetProductId { get; set; }

        public virtual VehicleFleetProduct VehicleFleetProduct { get; set; }

        public Guid? CustomerAccountId { get; set; }

        public decimal Contribution { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// Unlike the lock flags on the other entities, this setter is public, so the factory can
        /// set it at construction and LockedVehicleProductWithVehicleId can filter on it.
        /// </summary>
        public bool IsLocked { get; set; }
    }
}
