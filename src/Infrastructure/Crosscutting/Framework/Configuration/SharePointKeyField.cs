namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The kinds of document whose link settings (path) SharePoint keeps.
    /// </summary>
    public enum SharePointKeyField
    {
        GetMemberDocuments
    }
}
