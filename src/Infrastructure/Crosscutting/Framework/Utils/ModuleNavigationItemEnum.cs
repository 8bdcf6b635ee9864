/*
 * Navigation items numbered from 1; only AutoshopReceivable is defined, and it has no Description.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum ModuleNavigationItemEnum
    {
        AutoshopReceivable = 1,
    }
}
