/*
 * Selects the signatories of one customer account by exact match on CustomerAccountId; an account
 * with no signatories matches nothing.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountSignatoryAgg
{
    public static class CustomerAccountSignatorySpecifications
    {
        public static Specification<CustomerAccountSignatory> CustomerAccountSignatoryWithCustomerAccountId(Guid customerAccountId)
        {
            return new DirectSpecification<CustomerAccountSignatory>(s => s.CustomerAccountId == customerAccountId);
        }
    }
}
