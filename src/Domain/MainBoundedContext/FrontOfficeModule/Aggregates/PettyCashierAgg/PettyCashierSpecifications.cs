/*
 * Filters petty cashiers: DefaultSpec matches every cashier, the branch filter matches by
 * BranchId, and the full-text search finds the trimmed, lowercased text in the lowercased
 * description, returning DefaultSpec for null or whitespace text.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.PettyCashierAgg
{
    public static class PettyCashierSpecifications
    {
        public static Specification<PettyCashier> DefaultSpec()
        {
            return new TrueSpecification<PettyCashier>();
        }

        public static Specification<PettyCashier> PettyCashierWithBranchId(Guid branchId)
        {
            return new DirectSpecification<PettyCashier>(c => c.BranchId == branchId);
        }

        public static Specification<PettyCashier> PettyCashierFullText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return DefaultSpec();

            text = text.Trim().ToLower();

            return new DirectSpecification<PettyCashier>(c => c.Description.ToLower().Contains(text));
        }
    }
}
