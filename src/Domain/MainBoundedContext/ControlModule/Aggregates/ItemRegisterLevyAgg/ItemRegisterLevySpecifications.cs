/*
 * Selects the ItemRegisterLevy rows of one item by ItemRegisterId, giving the levies linked to it.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterLevyAgg
{
    public static class ItemRegisterLevySpecifications
    {
        public static Specification<ItemRegisterLevy> ItemRegisterLevyWithItemRegisterId(Guid itemRegisterId)
        {
            return new DirectSpecification<ItemRegisterLevy>(c => c.ItemRegisterId == itemRegisterId);
        }
    }
}
