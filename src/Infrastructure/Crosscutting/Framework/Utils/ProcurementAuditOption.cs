/*
 * Audit decisions on a procurement item: Audit (1) or Discard (2).
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ProcurementAuditOption
    {
        Audit = 1,
        Discard = 2,
    }
}
