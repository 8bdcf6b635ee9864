/*
 * Follows the same pattern as the other document-server readers: one object for the server,
 * database and hot folder, and one path/query pair per Case360KeyField. Each object is built new
 * per call from appSettings through SettingsReader, with fallbacks only for port, scheme, file
 * name format and query.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the Case360 settings from appSettings: "Case360.Enabled", "Case360.Host", "Case360.Port", "Case360.Scheme", "Case360.ConnectionStringName", "Case360.HotFolder",
    /// "Case360.HotFolderFileNameConvention", "Case360.DomainUsername", "Case360.DomainPassword", and per kind of
    /// document "Case360.&lt;Case360KeyField&gt;.Path" and ".Query".
    /// </summary>
    public class Case360ConfigOptions : ICase360ConfigOptions
    {
        public Case360SettingsCollection GetCase360SettingsItems()
        {
            return new Case360SettingsCollection
            {
                Enabled = SettingsReader.ReadInt("Case360.Enabled"),
                Host = SettingsReader.Read("Case360.Host"),
                Port = SettingsReader.ReadInt("Case360.Port", -1),
                Scheme = SettingsReader.Read("Case360.Scheme") ?? "http",
                ConnectionStringName = SettingsReader.Read("Case360.ConnectionStringName"),
                HotFolder = SettingsReader.Read("Case360.HotFolder"),
                HotFolderFileNameConvention = SettingsReader.Read("Case360.HotFolderFileNameConvention") ?? "{0}_{1}",
                DomainUsername = SettingsReader.Read("Case360.DomainUsername"),
                DomainPassword = SettingsReader.Read("Case360.DomainPassword")
            };
        }

        public Case360SettingsElement GetCase360Settings(Case360KeyField keyField)
        {
            // The key is Case360 plus the member name, e.g. Case360.GetMemberDocuments.Path. A
            // missing query becomes an empty string; a missing path stays null.
            var key = "Case360." + keyField;

            return new Case360SettingsElement
            {
                Path = SettingsReader.Read(key + ".Path"),
                Query = SettingsReader.Read(key + ".Query") ?? string.Empty
            };
        }
    }
}
