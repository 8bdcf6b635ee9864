/*
 * Contract for connection strings, looked up either through a service header or by configured
 * name.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface IConfigurationService
    {
        string GetConnectionString(ServiceHeader serviceHeader);

        string GetConnectionString(string connectionStringName);
    }
}
