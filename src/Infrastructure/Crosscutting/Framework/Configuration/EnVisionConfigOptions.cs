using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the enVision settings from appSettings: "EnVision.Enabled", "EnVision.ConnectionStringName", "EnVision.Username",
    /// "EnVision.Password", "EnVision.DownloadOriginalDoc", "EnVision.LogEnabled" and "EnVision.TimeToBeReceived" (seconds).
    /// The web service's address is the configuration file's client endpoint for the "IntegrationSoap" contract.
    /// </summary>
    public class EnVisionConfigOptions : IEnVisionConfigOptions
    {
        public EnVisionSettingsCollection GetEnVisionSettingsItems()
        {
            return new EnVisionSettingsCollection
            {
                Enabled = SettingsReader.ReadInt("EnVision.Enabled"),
                ConnectionStringName = SettingsReader.Read("EnVision.ConnectionStringName")
            };
        }

        public EnVisionSettingsElement GetEnVisionSettings(ServiceHeader serviceHeader)
        {
            return new EnVisionSettingsElement
            {
                Username = SettingsReader.Read("EnVision.Username"),
                Password = SettingsReader.Read("EnVision.Password"),
                DownloadOriginalDoc = SettingsReader.ReadInt("EnVision.DownloadOriginalDoc"),
                LogEnabled = SettingsReader.ReadInt("EnVision.LogEnabled"),
                TimeToBeReceived = SettingsReader.ReadInt("EnVision.TimeToBeReceived")
            };
        }
    }
}
