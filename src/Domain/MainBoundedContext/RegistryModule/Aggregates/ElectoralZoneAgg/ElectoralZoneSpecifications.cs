/*
 * Query filters for electoral zones: DefaultSpec matches every zone, and ParentElectoralZones
 * keeps only root zones, those whose ParentId is null.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.ElectoralZoneAgg
{
    public static class ElectoralZoneSpecifications
    {
        public static Specification<ElectoralZone> DefaultSpec()
        {
            return new TrueSpecification<ElectoralZone>();
        }

        public static Specification<ElectoralZone> ParentElectoralZones()
        {
            return new DirectSpecification<ElectoralZone>(c => c.ParentId == null);
        }
    }
}
