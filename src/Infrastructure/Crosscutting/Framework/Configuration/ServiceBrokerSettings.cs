/*
 * Carries one application domain's service broker settings as plain properties. Nothing here
 * reads, defaults or checks them, so whoever fills the object sets every value.
 */
namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The service broker's settings for an application domain.
    /// </summary>
    public class ServiceBrokerSettings
    {
        public int SqlTextSearchMode { get; set; }

        public string FileUploadDirectory { get; set; }

        public string FieldValueTemplatesPath { get; set; }

        public int MaxDegreeOfParallelism { get; set; }

        public string IdentityServerRootUserName { get; set; }

        public string QueuePath { get; set; }

        public string SSRSHost { get; set; }

        public int SSRSPort { get; set; }

        public string SSRSScheme { get; set; }
    }
}
