/*
 * Byte-backed relationship states: Pending (0), the default, and Deleted (4).
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum PaymentRelationshipStatus : byte
    {
        Pending = 0,
        Deleted = 4,
    }
}
