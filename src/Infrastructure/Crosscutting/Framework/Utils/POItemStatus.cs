/*
 * Byte-backed purchase order item state; PendingSupply is 0, the default value.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum POItemStatus : byte
    {
        PendingSupply = 0,
    }
}
