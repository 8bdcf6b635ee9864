/*
 * Selects the debit type links that belong to one membership class by exact match on its id.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.RegistryModule.Aggregates.MembershipClassDebitTypeAgg
{
    public static class MembershipClassDebitTypeSpecifications
    {
        public static Specification<MembershipClassDebitType> MembershipClassDebitTypeWithMembershipClassId(Guid membershipClassId)
        {
            return new DirectSpecification<MembershipClassDebitType>(c => c.MembershipClassId == membershipClassId);
        }
    }
}
