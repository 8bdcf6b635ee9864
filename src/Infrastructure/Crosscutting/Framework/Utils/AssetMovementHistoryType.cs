/*
 * Kinds of asset movement history entry, stored as a byte; only one is defined.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AssetMovementHistoryType : byte
    {
        ManualDispatchForDistribution = 1,
    }
}
