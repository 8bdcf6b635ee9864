/*
 * Authorization decisions for procurement: Authorize (1) or Unauthorize (2).
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ProcurementAuthOption
    {
        Authorize = 1,
        Unauthorize = 2,
    }
}
