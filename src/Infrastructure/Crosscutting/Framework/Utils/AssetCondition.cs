/*
 * Physical condition of an asset, stored as a byte from 0 to 4.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum AssetCondition : byte
    {
        New = 0,
        Good = 1,
        Fair = 2,
        Poor = 3,
        Damaged = 4,
    }
}
