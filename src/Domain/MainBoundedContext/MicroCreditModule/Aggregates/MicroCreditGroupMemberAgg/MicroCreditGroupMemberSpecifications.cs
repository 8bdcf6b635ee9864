/*
 * One filter, matching every membership row that carries the given customer id, whatever its
 * group.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.MicroCreditModule.Aggregates.MicroCreditGroupMemberAgg
{
    public static class MicroCreditGroupMemberSpecifications
    {
        public static Specification<MicroCreditGroupMember> MicroCreditGroupMemberWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<MicroCreditGroupMember>(c => c.CustomerId == customerId);
        }
    }
}
