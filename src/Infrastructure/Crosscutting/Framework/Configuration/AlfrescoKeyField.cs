namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The kinds of document whose link settings (path and query) Alfresco keeps.
    /// </summary>
    public enum AlfrescoKeyField
    {
        GetMemberDocuments,
        GetBusinessDocuments,
        GetLoanDocuments,
        GetMemberEnrollmentDocuments,
        GetSpecialDocuments
    }
}
