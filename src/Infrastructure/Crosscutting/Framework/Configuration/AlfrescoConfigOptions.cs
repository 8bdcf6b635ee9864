/*
 * Maps Alfresco appSettings keys onto one server object and, for each document kind, onto a path
 * and query pair; every call reads afresh and keeps no state.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the Alfresco settings from appSettings: "Alfresco.Enabled", "Alfresco.Host", "Alfresco.Port", "Alfresco.Scheme", and per kind of
    /// document "Alfresco.&lt;AlfrescoKeyField&gt;.Path" and ".Query".
    /// </summary>
    public class AlfrescoConfigOptions : IAlfrescoConfigOptions
    {
        public AlfrescoSettingsCollection GetAlfrescoSettingsItems()
        {
            return new AlfrescoSettingsCollection
            {
                Enabled = SettingsReader.ReadInt("Alfresco.Enabled"),
                Host = SettingsReader.Read("Alfresco.Host"),
                Port = SettingsReader.ReadInt("Alfresco.Port", -1),
                Scheme = SettingsReader.Read("Alfresco.Scheme") ?? "http"
            };
        }

        public AlfrescoSettingsElement GetAlfrescoSettings(AlfrescoKeyField keyField)
        {
            // The key is built from the enum member's name, e.g. GetLoanDocuments reads
            // Alfresco.GetLoanDocuments.Path and .Query, so renaming a member changes its keys. A
            // missing query becomes empty, while a missing path stays null.
            var key = "Alfresco." + keyField;

            return new AlfrescoSettingsElement
            {
                Path = SettingsReader.Read(key + ".Path"),
                Query = SettingsReader.Read(key + ".Query") ?? string.Empty
            };
        }
    }
}
