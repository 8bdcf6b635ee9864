/*
 * Creates an InventoryPackageType by calling GenerateNewIdentity, then sets the given description
 * and remarks; neither is checked, so null or empty values are stored as given.
 */
namespace Domain.MainBoundedContext.ControlModule.Aggregates.InventoryPackageTypeAgg
{
    public static class InventoryPackageTypeFactory
    {
        public static InventoryPackageType CreateInventoryPackageType(string description, string remarks)
        {
            var inventoryPackageType = new InventoryPackageType();

            inventoryPackageType.GenerateNewIdentity();

            inventoryPackageType.Description = description;

            inventoryPackageType.Remarks = remarks;

            return inventoryPackageType;
        }
    }
}
