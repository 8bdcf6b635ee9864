/*
 * Byte-backed; FixedAssetItem and InventoryItem are aliases of 1 and 2.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ItemRegisterType : byte
    {
        Asset = 1,
        FixedAssetItem = Asset,
        Inventory = 2,
        InventoryItem = Inventory,
    }
}
