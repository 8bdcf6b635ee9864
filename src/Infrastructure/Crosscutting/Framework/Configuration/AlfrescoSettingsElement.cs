namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The path and query of one kind of Alfresco document link.
    /// </summary>
    public class AlfrescoSettingsElement
    {
        public string Path { get; set; }

        public string Query { get; set; }
    }
}
