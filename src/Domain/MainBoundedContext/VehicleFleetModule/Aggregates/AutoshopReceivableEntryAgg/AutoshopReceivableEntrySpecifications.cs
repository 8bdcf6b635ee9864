/*
 * Supplies the filter that selects all lines belonging to one receivable by matching its id
 * exactly.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.VehicleFleetModule.Aggregates.AutoshopReceivableEntryAgg
{
    public static class AutoshopReceivableEntrySpecifications
    {
        public static Specification<AutoshopReceivableEntry> AutoshopReceivableEntryWithAutoshopReceivableId(Guid autoshopReceivableId)
        {
            return new DirectSpecification<AutoshopReceivableEntry>(x => x.AutoshopReceivableId == autoshopReceivableId);
        }
    }
}
