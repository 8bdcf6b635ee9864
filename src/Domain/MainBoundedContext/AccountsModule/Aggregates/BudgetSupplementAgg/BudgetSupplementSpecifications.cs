/*
 * Builds filters over budget supplements. They cover a case-insensitive text search on the
 * supplement and both hierarchy descriptions, a value-date range combined with that search, and
 * lookups by source or destination node within one posting period.
 */
using System;
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetSupplementAgg
{
    public static class BudgetSupplementSpecifications
    {
        public static Specification<BudgetSupplement> BudgetSupplementFullText(string text)
        {
            // A blank text returns TrueSpecification, which matches every row, so when it is ANDed
            // into the date filter the date range is the only condition left.
            if (string.IsNullOrWhiteSpace(text))
                return new TrueSpecification<BudgetSupplement>();

            text = text.Trim().ToLower();

            return new DirectSpecification<BudgetSupplement>(s => s.Description.ToLower().Contains(text) || s.SourceBudgetHierarchy.Description.ToLower().Contains(text) || s.DestinationBudgetHierarchy.Description.ToLower().Contains(text));
        }

        public static Specification<BudgetSupplement> BudgetSupplementsWithDateRangeAndFilter(DateTime startDate, DateTime endDate, string text)
        {
            // Both ValueDate bounds are inclusive, and the text condition is ANDed on only when
            // text is given.
            return new DirectSpecification<BudgetSupplement>(s => s.ValueDate >= startDate && s.ValueDate <= endDate) & BudgetSupplementFullText(text);
        }

        public static Specification<BudgetSupplement> BudgetSupplementWithSourceBudgetHierarchyId(Guid budgetHierarchyId, Guid postingPeriodId)
        {
            return new DirectSpecification<BudgetSupplement>(s => s.SourceBudgetHierarchyId == budgetHierarchyId && s.PostingPeriodId == postingPeriodId);
        }

        public static Specification<BudgetSupplement> BudgetSupplementWithDestinationBudgetHierarchyId(Guid budgetHierarchyId, Guid postingPeriodId)
        {
            return new DirectSpecification<BudgetSupplement>(s => s.DestinationBudgetHierarchyId == budgetHierarchyId && s.PostingPeriodId == postingPeriodId);
        }
    }
}
