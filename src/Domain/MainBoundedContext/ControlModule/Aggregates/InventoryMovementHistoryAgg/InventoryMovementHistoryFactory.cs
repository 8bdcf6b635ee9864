/*
 * Creates an InventoryMovementHistory by calling GenerateNewIdentity and copying each argument
 * onto its property unchanged.
 */
using System;

namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryMovementHistoryAgg
{
    public static class InventoryMovementHistoryFactory
    {
        public static InventoryMovementHistory CreateInventoryMovementHistory(Guid inventoryId, string details, decimal quantity, decimal unitCost, decimal balance, string source, string destination)
        {
            var inventoryMovementHistory = new InventoryMovementHistory();

            inventoryMovementHistory.GenerateNewIdentity();

            inventoryMovementHistory.InventoryId = inventoryId;

            inventoryMovementHistory.Details = details;

            // Stored as passed, with no sign or range rule.
            inventoryMovementHistory.Quantity = quantity;

            inventoryMovementHistory.UnitCost = unitCost;

            // balance is stored as passed; this factory reads no earlier record, so any running
            // total must be worked out by the caller.
            inventoryMovementHistory.Balance = balance;

            inventoryMovementHistory.Source = source;

            inventoryMovementHistory.Destination = destination;

            return inventoryMovementHistory;
        }
    }
}
