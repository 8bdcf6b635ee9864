/*
 * Builds route predicates: either all routes, or routes whose description contains the trimmed
 * search text, ignoring case.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleRouteAgg
{
    public static class VehicleRouteSpecifications
    {
        public static Specification<VehicleRoute> DefaultSpec()
        {
            return new TrueSpecification<VehicleRoute>();
        }

        public static Specification<VehicleRoute> FullText(string text)
        {
            // Null or whitespace-only text matches every route.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<VehicleRoute>(r => r.Description.ToLower().Contains(text));
        }
    }
}
