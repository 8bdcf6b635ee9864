namespace Infrastructure.Crosscutting.Framework.Configuration
{
    /// <summary>
    /// The kinds of document whose link settings (path and query) Coseke keeps.
    /// </summary>
    public enum CosekeKeyField
    {
        GetMemberDocuments,
        GetBusinessTransactionalDocuments,
        GetMemberTransactionalDocuments,
        GetLoanDocuments,
        GetMemberWithdrawalNotification,
        GetPersonnelFileMainPlace,
        GetPersonnelFileLeaveScanPlace
    }
}
