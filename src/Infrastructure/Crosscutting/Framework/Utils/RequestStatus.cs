/*
 * Byte-backed request states whose values come from ItemRegisterStatus, so the two convert by
 * cast.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum RequestStatus : byte
    {
        Open = ItemRegisterStatus.Open,
        Closed = ItemRegisterStatus.Closed,
    }
}
