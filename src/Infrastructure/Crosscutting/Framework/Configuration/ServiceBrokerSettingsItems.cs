namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The settings of the service broker that are the same for every application domain.
    /// </summary>
    public class ServiceBrokerSettingsItems
    {
        public int EdmsServiceProvider { get; set; }
    }
}
