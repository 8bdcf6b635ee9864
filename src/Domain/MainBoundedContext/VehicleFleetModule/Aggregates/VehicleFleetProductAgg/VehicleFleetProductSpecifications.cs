/*
 * Builds query predicates over fleet products: either all of them, or those whose description
 * contains the search text, ignoring case.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehicleFleetProductAgg
{
    public static class VehicleFleetProductSpecifications
    {
        public static Specification<VehicleFleetProduct> DefaultSpec()
        {
            return new TrueSpecification<VehicleFleetProduct>();
        }

        public static Specification<VehicleFleetProduct> FullText(string text)
        {
            // Null or blank text matches every product instead of filtering.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            // The text is lower-cased here and the description inside the predicate, so " ABC "
            // finds "xabcx".
            text = text.Trim().ToLower();

            return new DirectSpecification<VehicleFleetProduct>(x => x.Description.ToLower().Contains(text));
        }
    }
}
