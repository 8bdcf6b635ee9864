/*
 * Selects every savings product link whose EmolumentTypeId equals the given id, giving the savings
 * products tied to that emolument type.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.EmolumentTypeSavingsProductProductAgg
{
    public static class EmolumentTypeSavingsProductSpecifications
    {
        public static Specification<EmolumentTypeSavingsProduct> EmolumentTypeSavingsProductWithEmolumentTypeId(Guid emolumentTypeId)
        {
            return new DirectSpecification<EmolumentTypeSavingsProduct>(p => p.EmolumentTypeId == emolumentTypeId);
        }
    }
}
