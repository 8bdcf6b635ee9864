/*
 * Contract for broker settings and settings items; the header argument defaults to null, so
 * callers may omit it.
 */
using Infrastructure.Crosscutting.Framework.Utils;

namespace Infrastructure.Crosscutting.Framework.Configuration
{
    public interface IServiceBrokerConfigOptions
    {
        ServiceBrokerSettings GetServiceBrokerSettings(ServiceHeader serviceHeader = null);

        ServiceBrokerSettingsItems GetServiceBrokerSettingsItems();
    }
}
