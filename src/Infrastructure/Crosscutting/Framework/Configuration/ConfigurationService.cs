using System.Configuration;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Connection strings from the configuration file: by name, or the one named for the service
    /// header's application domain (falling back to "MainBoundedContext").
    /// </summary>
    public class ConfigurationService : IConfigurationService
    {
        public string GetConnectionString(ServiceHeader serviceHeader)
        {
            var name = serviceHeader != null ? serviceHeader.ApplicationDomainName : null;

            return (name != null ? GetConnectionString(name) : null) ?? GetConnectionString("MainBoundedContext");
        }

        public string GetConnectionString(string connectionStringName)
        {
            var settings = ConfigurationManager.ConnectionStrings[connectionStringName ?? string.Empty];

            return settings != null ? settings.ConnectionString : null;
        }
    }
}
