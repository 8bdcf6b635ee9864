/*
 * Creates a TransactionReference with the given description and a newly generated identity. It
 * starts unlocked, because IsLocked is never set here.
 */
namespace Domain.MainBoundedContext.AccountsModule.Aggregates.TransactionReferenceAgg
{
    public static class TransactionReferenceFactory
    {
        public static TransactionReference CreateTransactionReference(string description)
        {
            var transactionReference = new TransactionReference { Description = description };

            transactionReference.GenerateNewIdentity();

            return transactionReference;
        }
    }
}
