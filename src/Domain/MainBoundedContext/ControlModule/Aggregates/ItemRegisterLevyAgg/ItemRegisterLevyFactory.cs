/*
 * Creates an ItemRegisterLevy with a fresh identity and the given item and levy ids; it does not
 * look for an existing pair.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.ItemRegisterLevyAgg
{
    public static class ItemRegisterLevyFactory
    {
        public static ItemRegisterLevy CreateItemRegisterLevy(Guid itemRegisterId, Guid levyId)
        {
            var itemRegisterLevy = new ItemRegisterLevy();

            itemRegisterLevy.GenerateNewIdentity();

            itemRegisterLevy.ItemRegisterId = itemRegisterId;

            itemRegisterLevy.LevyId = levyId;

            return itemRegisterLevy;
        }
    }
}
