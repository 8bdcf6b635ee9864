/*
 * Selects the obligatory product links of one membership class by exact match on
 * MembershipClassId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassObligatoryProductAgg
{
    public static class MembershipClassObligatoryProductSpecifications
    {
        public static Specification<MembershipClassObligatoryProduct> MembershipClassObligatoryProductWithMembershipClassId(Guid membershipClassId)
        {
            return new DirectSpecification<MembershipClassObligatoryProduct>(c => c.MembershipClassId == membershipClassId);
        }
    }
}
