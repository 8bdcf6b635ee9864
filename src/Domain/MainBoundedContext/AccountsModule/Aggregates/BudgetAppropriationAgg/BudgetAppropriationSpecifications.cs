/*
 * Builds filters over budget appropriations. They select by hierarchy node, narrowed step by step
 * by posting period and then by branch, or by a creation-date range with an optional
 * case-insensitive text match.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetAppropriationAgg
{
    public static class BudgetAppropriationSpecifications
    {
        public static Specification<BudgetAppropriation> BudgetAppropriationWithBudgetHierarchyId(Guid budgetHierarchyId)
        {
            return new DirectSpecification<BudgetAppropriation>(a => a.BudgetHierarchyId == budgetHierarchyId);
        }

        public static Specification<BudgetAppropriation> BudgetAppropriationByBudgetHierarchyIdAndPostingPeriodId(Guid budgetHierarchyId, Guid postingPeriodId)
        {
            return new DirectSpecification<BudgetAppropriation>(a => a.BudgetHierarchyId == budgetHierarchyId && a.PostingPeriodId == postingPeriodId);
        }

        public static Specification<BudgetAppropriation> BudgetAppropriationByBudgetHierarchyIdAndPostingPeriodIdAndBranchId(Guid budgetHierarchyId, Guid postingPeriodId, Guid branchId)
        {
            return new DirectSpecification<BudgetAppropriation>(a => a.BudgetHierarchyId == budgetHierarchyId && a.PostingPeriodId == postingPeriodId && a.BranchId == branchId);
        }

        public static Specification<BudgetAppropriation> BudgetAppropriationFullText(DateTime startDate, DateTime endDate, string text)
        {
            // Both bounds are inclusive against the full CreatedDate timestamp; a blank text
            // returns this condition alone.
            Specification<BudgetAppropriation> specification = new DirectSpecification<BudgetAppropriation>(a => a.CreatedDate >= startDate && a.CreatedDate <= endDate);

            if (string.IsNullOrWhiteSpace(text))
                return specification;

            text = text.Trim().ToLower();

            // The lower-cased text is matched against the appropriation's own description and the
            // descriptions of its hierarchy node and branch; a match in any one of them is enough.
            return specification & new DirectSpecification<BudgetAppropriation>(a => a.Description.ToLower().Contains(text) || a.BudgetHierarchy.Description.ToLower().Contains(text) || a.Branch.Description.ToLower().Contains(text));
        }
    }
}
