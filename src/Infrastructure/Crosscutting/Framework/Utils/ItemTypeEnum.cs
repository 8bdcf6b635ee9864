/*
 * Values come from ItemRegisterType, so PPE is 1 and Inventory is 2.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ItemTypeEnum : byte
    {
        PPE = ItemRegisterType.Asset,
        Inventory = ItemRegisterType.Inventory,
    }
}
