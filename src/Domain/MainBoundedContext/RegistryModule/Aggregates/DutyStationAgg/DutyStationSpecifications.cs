/*
 * Supplies query filters for duty stations: one that matches every row, and one that keeps only
 * top-level stations, whose ParentId is null.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.DutyStationAgg
{
    public static class DutyStationSpecifications
    {
        public static Specification<DutyStation> DefaultSpec()
        {
            return new TrueSpecification<DutyStation>();
        }

        public static Specification<DutyStation> ParentDutyStations()
        {
            return new DirectSpecification<DutyStation>(c => c.ParentId == null);
        }
    }
}
