/*
 * Builds filters for inventory movement history: match-all, a text match over details, source and
 * destination, and a per-inventory overload that adds the same text match when text is given.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryMovementHistoryAgg
{
    public static class InventoryMovementHistorySpecifications
    {
        public static Specification<InventoryMovementHistory> DefaultSpec()
        {
            return new TrueSpecification<InventoryMovementHistory>();
        }

        public static Specification<InventoryMovementHistory> FullText(string text)
        {
            // Null or whitespace text returns match-all, so this overload then selects every
            // inventory's history.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<InventoryMovementHistory>();

            return new DirectSpecification<InventoryMovementHistory>(c => c.Details.Contains(text) || c.Source.Contains(text) || c.Destination.Contains(text));
        }

        public static Specification<InventoryMovementHistory> FullText(Guid inventoryId, string text)
        {
            Specification<InventoryMovementHistory> specification = new DirectSpecification<InventoryMovementHistory>(c => c.InventoryId == inventoryId);

            // Unlike the one-argument overload, empty text still keeps the inventory-id condition.
            if (!string.IsNullOrWhiteSpace(text))
                specification &= new DirectSpecification<InventoryMovementHistory>(c => c.Details.Contains(text) || c.Source.Contains(text) || c.Destination.Contains(text));

            return specification;
        }
    }
}
