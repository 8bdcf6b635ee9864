/*
 * Report kinds: ReportServer (0), the default, or Aspx (1).
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ReportCategory
    {
        ReportServer = 0,
        Aspx = 1,
    }
}
