/*
 * Builds a predicate selecting every commission link of one cheque book.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankersChequeCommissionAgg
{
    public static class BankersChequeCommissionSpecifications
    {
        public static Specification<BankersChequeCommission> BankersChequeCommissionWithBankersChequeBookId(Guid bankersChequeBookId)
        {
            return new DirectSpecification<BankersChequeCommission>(c => c.BankersChequeBookId == bankersChequeBookId);
        }
    }
}
