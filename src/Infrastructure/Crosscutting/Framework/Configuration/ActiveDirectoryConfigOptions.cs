/*
 * Builds new directory settings objects on every call from flat appSettings keys through
 * SettingsReader, keeping no state between calls.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Reads the directory settings from appSettings: "ActiveDirectory.Enabled", "ActiveDirectory.ConnectionStringName" (the
    /// connection string holding the LDAP path), "ActiveDirectory.Domain", "ActiveDirectory.UseCurrentDomainContext",
    /// "ActiveDirectory.Username" and "ActiveDirectory.Password".
    /// </summary>
    public class ActiveDirectoryConfigOptions : IActiveDirectoryConfigOptions
    {
        /// <summary>
        /// Enabled is read with the ReadInt overload that takes no fallback, so its value for a
        /// missing or non-numeric key is whatever that overload returns.
        /// </summary>
        public ActiveDirectorySettingsCollection GetActiveDirectorySettingsItems()
        {
            return new ActiveDirectorySettingsCollection
            {
                Enabled = SettingsReader.ReadInt("ActiveDirectory.Enabled"),
                ConnectionStringName = SettingsReader.Read("ActiveDirectory.ConnectionStringName"),
                Domain = SettingsReader.Read("ActiveDirectory.Domain")
            };
        }

        /// <summary>
        /// The service header is not read, so every caller gets the same search account.
        /// </summary>
        public ActiveDirectorySettingsElement GetActiveDirectorySettings(ServiceHeader serviceHeader)
        {
            return new ActiveDirectorySettingsElement
            {
                UseCurrentDomainContext = SettingsReader.ReadInt("ActiveDirectory.UseCurrentDomainContext"),
                Username = SettingsReader.Read("ActiveDirectory.Username"),
                Password = SettingsReader.Read("ActiveDirectory.Password")
            };
        }
    }
}
