/*
 * Only status is Approved (1), with no Description attribute.
 */
namespace Infrastructure.Crosscutting.Framework.Utils
{
    public enum JournalTransactionStatus
    {
        Approved = 1,
    }
}
