/*
 * Selects every commission link whose EmolumentTypeId equals the given id; an unknown id matches
 * no rows.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeCommissionAgg
{
    public static class EmolumentTypeCommissionSpecifications
    {
        public static Specification<EmolumentTypeCommission> EmolumentTypeCommissionWithEmolumentTypeId(Guid emolumentTypeId)
        {
            return new DirectSpecification<EmolumentTypeCommission>(c => c.EmolumentTypeId == emolumentTypeId);
        }
    }
}
