using System;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// Connection strings from the configuration file: by name, or the one named for the service
    /// header's application domain, falling back to a SQL Server connection string to the stand-in at the
    /// setting "SqlServer.Port" that names the database, user and password of the program's own connection.
    /// </summary>
    public class ConfigurationService : IConfigurationService
    {
        public string GetConnectionString(ServiceHeader serviceHeader)
        {
            var name = serviceHeader != null ? serviceHeader.ApplicationDomainName : null;

            var own = new DbConnectionStringBuilder { ConnectionString = Environment.GetEnvironmentVariable("MAINBOUNDEDCONTEXT_CONNECTION") ?? GetConnectionString("MainBoundedContext") };

            return (name != null ? GetConnectionString(name) : null) ?? new SqlConnectionStringBuilder { DataSource = "127.0.0.1," + ConfigurationManager.AppSettings["SqlServer.Port"], InitialCatalog = (string)own["Database"], UserID = (string)own["Username"], Password = (string)own["Password"] }.ConnectionString;
        }

        public string GetConnectionString(string connectionStringName)
        {
            var settings = ConfigurationManager.ConnectionStrings[connectionStringName ?? string.Empty];

            return settings != null ? settings.ConnectionString : null;
        }
    }
}
