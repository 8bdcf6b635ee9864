/*
 * Byte-backed purchase order supply states numbered 1 to 3; no member is 0.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum POStatus : byte
    {
        FRPartiallySupplied = 1,
        FRSupplied = 2,
        Supplied = 3,
    }
}
