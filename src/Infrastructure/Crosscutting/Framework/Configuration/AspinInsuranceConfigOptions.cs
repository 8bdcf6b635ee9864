/*
 * Reads the insurance platform's host and its partner credentials as two separate objects,
 * building each new per call through SettingsReader. No fallbacks are given, so any absent value
 * is whatever the reader returns.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the insurance platform's settings from appSettings: "AspinInsurance.Host", "AspinInsurance.PartnerGuid",
    /// "AspinInsurance.Username", "AspinInsurance.Password", "AspinInsurance.ClientID" and "AspinInsurance.ClientSecret".
    /// </summary>
    public class AspinInsuranceConfigOptions : IAspinInsuranceConfigOptions
    {
        public AspinInsuranceSettingsCollection GetAspinInsuranceSettingsItems()
        {
            return new AspinInsuranceSettingsCollection { Host = SettingsReader.Read("AspinInsurance.Host") };
        }

        /// <summary>
        /// The header parameter is not read; every header gets credentials from the same keys.
        /// </summary>
        public AspinInsuranceSettingsElement GetAspinInsuranceSettings(ServiceHeader serviceHeader)
        {
            return new AspinInsuranceSettingsElement
            {
                PartnerGuid = SettingsReader.Read("AspinInsurance.PartnerGuid"),
                Username = SettingsReader.Read("AspinInsurance.Username"),
                Password = SettingsReader.Read("AspinInsurance.Password"),
                ClientID = SettingsReader.Read("AspinInsurance.ClientID"),
                ClientSecret = SettingsReader.Read("AspinInsurance.ClientSecret")
            };
        }
    }
}
