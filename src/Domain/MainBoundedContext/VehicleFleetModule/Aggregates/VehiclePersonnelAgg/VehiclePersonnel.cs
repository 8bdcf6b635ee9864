/*
 * Records a customer's role as vehicle personnel, optionally tied to a vehicle, with a badge
 * number, expiry date and image reference. The name is read from the linked customer, and only
 * Lock and UnLock change the lock flag.
 */
using System;
using Domain.MainBoundedContext.RegistryModule.Aggregates.CustomerAgg;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelAgg
{
    public class VehiclePersonnel : Entity
    {
        public Guid CustomerId { get; set; }

        public virtual Customer Customer { get; set; }

        /// <summary>
        /// This is computed and read-only, so it is null whenever the Customer navigation is not
        /// loaded or assigned, even if CustomerId is set.
        /// </summary>
        public string FullName
        {
            get { return Customer == null ? null : Customer.FullName; }
        }

        public Guid? VehicleId { get; set; }

        public virtual Vehicle Vehicle { get; set; }

        public int SerialNumber { get; set; }

        public int Type { get; set; }

        public string BadgeNumber { get; set; }

        public DateTime? BadgeExpiryDate { get; set; }

        public Guid? BadgeImageId { get; set; }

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
