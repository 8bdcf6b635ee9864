/*
 * Selects the credit batch entries whose customer account belongs to the given customer, reaching
 * the customer through the CustomerAccount navigation property.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CreditBatchEntryAgg
{
    public static class CreditBatchEntrySpecifications
    {
        public static Specification<CreditBatchEntry> CreditBatchEntryWithCustomerId(Guid customerId)
        {
            return new DirectSpecification<CreditBatchEntry>(c => c.CustomerAccount.CustomerId == customerId);
        }
    }
}
