/*
 * Filter selecting witnesses whose PointOfSaleAgencyId equals the given id, which lets a caller
 * fetch every witness of one agency.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyWitnessAgg
{
    public static class PointOfSaleAgencyWitnessSpecifications
    {
        public static Specification<PointOfSaleAgencyWitness> WithPointOfSaleAgencyId(Guid pointOfSaleAgencyId)
        {
            return new DirectSpecification<PointOfSaleAgencyWitness>(c => c.PointOfSaleAgencyId == pointOfSaleAgencyId);
        }
    }
}
