/*
 * Creates a route with the given description and a new sequential identity; the route starts
 * unlocked.
 */
namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleRouteAgg
{
    public static class VehicleRouteFactory
    {
        public static VehicleRoute CreateVehicleRoute(string description)
        {
            var vehicleRoute = new VehicleRoute { Description = description };

            vehicleRoute.GenerateNewIdentity();

            return vehicleRoute;
        }
    }
}
