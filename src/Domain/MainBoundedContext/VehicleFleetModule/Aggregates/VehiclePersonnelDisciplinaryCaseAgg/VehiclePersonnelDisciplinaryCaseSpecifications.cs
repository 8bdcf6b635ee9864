/*
 * Builds predicates over disciplinary cases: all cases, the cases of one personnel entry, or a
 * case-insensitive text search over the case's text fields and the linked badge number.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.VehiclePersonnelDisciplinaryCaseAgg
{
    public static class VehiclePersonnelDisciplinaryCaseSpecifications
    {
        public static Specification<VehiclePersonnelDisciplinaryCase> DefaultSpec()
        {
            return new TrueSpecification<VehiclePersonnelDisciplinaryCase>();
        }

        public static Specification<VehiclePersonnelDisciplinaryCase> WithVehiclePersonnelId(Guid vehiclePersonnelId)
        {
            return new DirectSpecification<VehiclePersonnelDisciplinaryCase>(x => x.VehiclePersonnelId == vehiclePersonnelId);
        }

        public static Specification<VehiclePersonnelDisciplinaryCase> FullText(string text)
        {
            // Blank text yields the match-all specification.
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            // A case matches when any of the five text fields or the personnel's badge number
            // contains the lower-cased text; for example, "appeal" finds a case whose Orders read
            // "Appeal filed".
            return new DirectSpecification<VehiclePersonnelDisciplinaryCase>(x => x.Description.ToLower().Contains(text) || x.Court.ToLower().Contains(text)
                || x.Orders.ToLower().Contains(text) || x.FinalOrders.ToLower().Contains(text) || x.Remarks.ToLower().Contains(text)
                || x.VehiclePersonnel.BadgeNumber.ToLower().Contains(text));
        }
    }
}
