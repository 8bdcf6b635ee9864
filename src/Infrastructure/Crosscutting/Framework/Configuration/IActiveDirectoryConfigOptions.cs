/*
 * Contract for directory settings: server-wide items, plus the search account looked up with a
 * service header.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface IActiveDirectoryConfigOptions
    {
        ActiveDirectorySettingsCollection GetActiveDirectorySettingsItems();

        ActiveDirectorySettingsElement GetActiveDirectorySettings(ServiceHeader serviceHeader);
    }
}
