/*
 * Byte-backed statuses; Received is 0, so it is the default value.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GRNStatus : byte
    {
        Received = 0,
        FRAuthorisedReceived = 1,
    }
}
