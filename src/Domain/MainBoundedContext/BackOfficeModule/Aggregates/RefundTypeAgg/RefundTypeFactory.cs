/*
 * Builds a new RefundType with a fresh identity, description and transaction ownership value; Code
 * is left for the database, and RecoverSundryArrearages and IsLocked stay false.
 */
namespace Domain.MainBoundedContext.BackOfficeModule.Aggregates.RefundTypeAgg
{
    public static class RefundTypeFactory
    {
        public static RefundType CreateRefundType(string description, int transactionOwnership)
        {
            var refundType = new RefundType();

            refundType.GenerateNewIdentity();

            refundType.Description = description;

            refundType.TransactionOwnership = transactionOwnership;

            return refundType;
        }
    }
}
