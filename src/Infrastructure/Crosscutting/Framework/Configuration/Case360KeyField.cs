namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The kinds of document whose link settings (path and query) Case360 keeps.
    /// </summary>
    public enum Case360KeyField
    {
        GetMemberDocuments,
        GetBusinessDocuments,
        GetLoanDocuments,
        GetMemberEnrollmentDocuments
    }
}
