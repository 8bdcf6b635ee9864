/*
 * Selects all constituents of one spool entry, by exact match on
 * CustomerAccountBalanceSpoolEntryId.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.CustomerAccountBalanceSpoolEntryAgg
{
    public static class CustomerAccountBalanceSpoolEntryConstituentSpecifications
    {
        public static Specification<CustomerAccountBalanceSpoolEntryConstituent> CustomerAccountBalanceSpoolEntryConstituentWithCustomerAccountBalanceSpoolEntryId(Guid customerAccountBalanceSpoolEntryId)
        {
            return new DirectSpecification<CustomerAccountBalanceSpoolEntryConstituent>(c => c.CustomerAccountBalanceSpoolEntryId == customerAccountBalanceSpoolEntryId);
        }
    }
}
