/*
 * Only transaction type is StockIssue (1), with no Description attribute.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum JournalTransactionType
    {
        StockIssue = 1,
    }
}
