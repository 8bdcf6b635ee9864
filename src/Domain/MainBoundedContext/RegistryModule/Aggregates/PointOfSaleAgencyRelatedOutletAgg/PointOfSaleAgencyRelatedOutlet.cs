/*
 * Data holder for an additional outlet of a point-of-sale agency. It is linked by
 * PointOfSaleAgencyId and carries a description and an Address value.
 */
using System;
using Domain.MainBoundedContext.ValueObjects;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.PointOfSaleAgencyRelatedOutletAgg
{
    public class PointOfSaleAgencyRelatedOutlet : Entity
    {
        public Guid PointOfSaleAgencyId { get; set; }

        public string Description { get; set; }

        public Address Address { get; set; }
    }
}
