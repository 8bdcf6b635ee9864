/*
 * Builds a new InventoryUnitOfMeasure in one call: it calls the Entity base's GenerateNewIdentity
 * on a fresh instance, then copies the three arguments onto the matching properties without
 * checking them.
 */
namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryUnitOfMeasureAgg
{
    public static class InventoryUnitOfMeasureFactory
    {
        public static InventoryUnitOfMeasure CreateInventoryUnitOfMeasure(string description, decimal contains, int baseUnits)
        {
            var inventoryUnitOfMeasure = new InventoryUnitOfMeasure();

            inventoryUnitOfMeasure.GenerateNewIdentity();

            inventoryUnitOfMeasure.Description = description;

            inventoryUnitOfMeasure.Contains = contains;

            inventoryUnitOfMeasure.BaseUnits = baseUnits;

            return inventoryUnitOfMeasure;
        }
    }
}
