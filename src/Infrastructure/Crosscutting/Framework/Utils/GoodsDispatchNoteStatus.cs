/*
 * The two states a goods dispatch note can take, each stored as one byte.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GoodsDispatchNoteStatus : byte
    {
        Approved = 1,

        Cancelled = 2,
    }
}
