/*
 * A vehicle tied to a customer and a route, with registration, fleet and document numbers and a
 * lock flag. The flag can change only through Lock and UnLock.
 */
using System;
using Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleRouteAgg;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleAgg
{
    public class Vehicle : Entity
    {
        public Guid CustomerId { get; set; }

        public Guid VehicleRouteId { get; set; }

        public virtual VehicleRoute VehicleRoute { get; set; }

        public int SerialNumber { get; set; }

        public string RegistrationNumber { get; set; }

        public string FleetNumber { get; set; }

        public string DocumentReferenceNumber { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// The private setter means outside code cannot set IsLocked directly. A new vehicle starts
        /// unlocked.
        /// </summary>
        public bool IsLocked { get; private set; }

        /// <summary>
        /// Lock and UnLock just set the flag, so calling either twice leaves the same state and
        /// raises no error.
        /// </summary>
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
