/*
 * Filter selecting the owners whose PointOfSaleAgencyId equals the given id, which lets a caller
 * list every owner of one agency.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyOwnerAgg
{
    public static class PointOfSaleAgencyOwnerSpecifications
    {
        public static Specification<PointOfSaleAgencyOwner> WithPointOfSaleAgencyId(Guid pointOfSaleAgencyId)
        {
            return new DirectSpecification<PointOfSaleAgencyOwner>(c => c.PointOfSaleAgencyId == pointOfSaleAgencyId);
        }
    }
}
