using System.Configuration;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the configuration file's appSettings for the outside services' settings classes.
    /// </summary>
    internal static class SettingsReader
    {
        public static string Read(string key)
        {
            var value = ConfigurationManager.AppSettings[key];

            return string.IsNullOrWhiteSpace(value) ? null : value;
        }

        public static int ReadInt(string key, int defaultValue = 0)
        {
            return int.TryParse(Read(key), out var value) ? value : defaultValue;
        }
    }
}
