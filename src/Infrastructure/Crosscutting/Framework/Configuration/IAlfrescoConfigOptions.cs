/*
 * Contract for Alfresco server settings and the link path and query of each document kind.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface IAlfrescoConfigOptions
    {
        AlfrescoSettingsCollection GetAlfrescoSettingsItems();

        AlfrescoSettingsElement GetAlfrescoSettings(AlfrescoKeyField keyField);
    }
}
