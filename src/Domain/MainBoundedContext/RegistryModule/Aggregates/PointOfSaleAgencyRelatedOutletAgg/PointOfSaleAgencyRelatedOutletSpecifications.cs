/*
 * Filter matching related outlets whose PointOfSaleAgencyId equals the given id. An id that no
 * outlet carries simply matches nothing.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyRelatedOutletAgg
{
    public static class PointOfSaleAgencyRelatedOutletSpecifications
    {
        public static Specification<PointOfSaleAgencyRelatedOutlet> WithPointOfSaleAgencyId(Guid pointOfSaleAgencyId)
        {
            return new DirectSpecification<PointOfSaleAgencyRelatedOutlet>(c => c.PointOfSaleAgencyId == pointOfSaleAgencyId);
        }
    }
}
