/*
 * Byte-backed operation kinds, so values must fit 0 to 255; only Debit (1) exists.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum OperationType : byte
    {
        Debit = 1,
    }
}
