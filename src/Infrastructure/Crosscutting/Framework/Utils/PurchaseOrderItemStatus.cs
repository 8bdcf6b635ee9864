/*
 * Active takes POItemStatus.PendingSupply's value, 0, so it is the default.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PurchaseOrderItemStatus : byte
    {
        Active = POItemStatus.PendingSupply,
    }
}
