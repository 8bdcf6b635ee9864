/*
 * Builds SharePoint settings objects from appSettings through SettingsReader. A new object is made
 * on each call, so the configuration is read every time and nothing is cached.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the SharePoint settings from appSettings: "SharePoint.Enabled", "SharePoint.Host", "SharePoint.Port", "SharePoint.Scheme", and per kind of
    /// document "SharePoint.&lt;SharePointKeyField&gt;.Path".
    /// </summary>
    public class SharePointConfigOptions : ISharePointConfigOptions
    {
        public SharePointSettingsCollection GetSharePointSettingsItems()
        {
            // Missing, blank or non-numeric values fall back as follows: Enabled becomes 0, Port
            // becomes -1, Host stays null and Scheme becomes "http".
            return new SharePointSettingsCollection
            {
                Enabled = SettingsReader.ReadInt("SharePoint.Enabled"),
                Host = SettingsReader.Read("SharePoint.Host"),
                Port = SettingsReader.ReadInt("SharePoint.Port", -1),
                Scheme = SettingsReader.Read("SharePoint.Scheme") ?? "http"
            };
        }

        public SharePointSettingsElement GetSharePointSettings(SharePointKeyField keyField)
        {
            // The enum member's name forms the key, so GetMemberDocuments reads
            // "SharePoint.GetMemberDocuments.Path", and renaming a member changes the key read.
            var key = "SharePoint." + keyField;

            return new SharePointSettingsElement
            {
                Path = SettingsReader.Read(key + ".Path")
            };
        }
    }
}
