/*
 * Byte-backed audit states; Pending (0) is the default, then Audited and Discarded.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ProcurementAuditStatus : byte
    {
        Pending = 0,
        Audited = 1,
        Discarded = 2,
    }
}
