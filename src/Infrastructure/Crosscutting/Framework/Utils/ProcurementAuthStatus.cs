/*
 * Approved shares Audited's value, 1; Authorized (3) and Unauthorized (4) continue past Discarded
 * (2).
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ProcurementAuthStatus : byte
    {
        Approved = ProcurementAuditStatus.Audited,
        Authorized = 3,
        Unauthorized = 4,
    }
}
