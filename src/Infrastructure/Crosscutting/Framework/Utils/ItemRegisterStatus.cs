/*
 * Byte-backed states Open (0, the default), Closed (1) and Reject (2).
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ItemRegisterStatus : byte
    {
        Open = 0,
        Closed = 1,
        Reject = 2,
    }
}
