/*
 * Contract for Case360 server settings and the link path and query of each document kind.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface ICase360ConfigOptions
    {
        Case360SettingsCollection GetCase360SettingsItems();

        Case360SettingsElement GetCase360Settings(Case360KeyField keyField);
    }
}
