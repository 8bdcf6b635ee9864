namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The path (to which the document key is appended) of one kind of SharePoint document link.
    /// </summary>
    public class SharePointSettingsElement
    {
        public string Path { get; set; }
    }
}
