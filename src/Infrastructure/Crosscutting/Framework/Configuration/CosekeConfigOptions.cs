/*
 * Reads the Coseke server settings and, per CosekeKeyField, a link path and query from
 * appSettings. New objects are built each call, with fallbacks only for port, scheme and query.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the Coseke settings from appSettings: "Coseke.Enabled", "Coseke.Host", "Coseke.Port", "Coseke.Scheme", and per kind of
    /// document "Coseke.&lt;CosekeKeyField&gt;.Path" and ".Query".
    /// </summary>
    public class CosekeConfigOptions : ICosekeConfigOptions
    {
        public CosekeSettingsCollection GetCosekeSettingsItems()
        {
            return new CosekeSettingsCollection
            {
                Enabled = SettingsReader.ReadInt("Coseke.Enabled"),
                Host = SettingsReader.Read("Coseke.Host"),
                Port = SettingsReader.ReadInt("Coseke.Port", -1),
                Scheme = SettingsReader.Read("Coseke.Scheme") ?? "http"
            };
        }

        public CosekeSettingsElement GetCosekeSettings(CosekeKeyField keyField)
        {
            // For example, GetPersonnelFileMainPlace reads Coseke.GetPersonnelFileMainPlace.Path
            // and .Query; an absent query becomes empty.
            var key = "Coseke." + keyField;

            return new CosekeSettingsElement
            {
                Path = SettingsReader.Read(key + ".Path"),
                Query = SettingsReader.Read(key + ".Query") ?? string.Empty
            };
        }
    }
}
