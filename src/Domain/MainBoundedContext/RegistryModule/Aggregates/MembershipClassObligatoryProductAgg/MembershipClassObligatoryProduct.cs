/*
 * Links a membership class to a target product by id, with an integer product code alongside.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassObligatoryProductAgg
{
    public class MembershipClassObligatoryProduct : Entity
    {
        public Guid MembershipClassId { get; set; }

        public int ProductCode { get; set; }

        public Guid TargetProductId { get; set; }
    }
}
