/*
 * Asset states stored as bytes; Good aliases InStore, so both share value 1.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AssetStatus : byte
    {
        Acquired = 0,
        InStore = 1,
        Good = InStore,
        Deployed = 2,
        Allocated = 3,
        Disposed = 4,
    }
}
