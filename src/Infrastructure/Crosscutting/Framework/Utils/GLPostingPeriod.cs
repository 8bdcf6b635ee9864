/*
 * Only period member is Jan, numbered 1; the default 0 names none.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum GLPostingPeriod
    {
        Jan = 1,
    }
}
