/*
 * Finds mobile-to-bank requests by TransID with a plain equality test; the id is compared as
 * given, with no trimming or lowering.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.MobileToBankRequestAgg
{
    public static class MobileToBankRequestSpecifications
    {
        public static Specification<MobileToBankRequest> MobileToBankRequestWithTransId(string transID, int sqlTextSearchMode)
        {
            return new DirectSpecification<MobileToBankRequest>(c => c.TransID == transID);
        }
    }
}
