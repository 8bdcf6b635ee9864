/*
 * Five permission codes, valued one to five, covering requisition, depreciation posting, posting
 * and purchasing.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum SystemPermissionType
    {
        AuthorizeRequisition = 1,
        AuthorizeDepreciationPosting = 2,
        Post = 3,
        PurchaseOrders = 4,
        PurchaseRequisitionAccess = 5,
    }
}
