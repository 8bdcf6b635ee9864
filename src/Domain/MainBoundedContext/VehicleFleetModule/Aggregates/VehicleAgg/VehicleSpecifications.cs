/*
 * Builds the search filter for vehicles. Blank text matches every vehicle; otherwise it matches a
 * case-insensitive substring across five text fields.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleAgg
{
    public static class VehicleSpecifications
    {
        public static Specification<Vehicle> DefaultSpec()
        {
            return new TrueSpecification<Vehicle>();
        }

        public static Specification<Vehicle> VehicleFullText(string text, int vehicleFilter)
        {
            // Null, empty or whitespace-only text returns the always-true filter, so every vehicle
            // is listed.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // A match in any one field is enough, checked against the trimmed, lower-cased text.
            // The last field is reached through the vehicle's route description.
            return new DirectSpecification<Vehicle>(x => x.RegistrationNumber.ToLower().Contains(text) || x.FleetNumber.ToLower().Contains(text)
                || x.DocumentReferenceNumber.ToLower().Contains(text) || x.Remarks.ToLower().Contains(text) || x.VehicleRoute.Description.ToLower().Contains(text));
        }
    }
}
