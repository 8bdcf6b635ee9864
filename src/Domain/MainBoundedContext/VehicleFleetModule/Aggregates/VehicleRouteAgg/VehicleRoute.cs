/*
 * Holds a route description and a lock flag that only Lock and UnLock can change, because its
 * setter is private.
 */
using Domain.Seedwork;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleRouteAgg
{
    public class VehicleRoute : Entity
    {
        public string Description { get; set; }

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
