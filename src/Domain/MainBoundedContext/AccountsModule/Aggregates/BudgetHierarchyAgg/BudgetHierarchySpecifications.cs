/*
 * Selects only the root budget hierarchy nodes, meaning those whose ParentId is null.
 */
using Domain.Seedwork.Specification;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.BudgetHierarchyAgg
{
    public static class BudgetHierarchySpecifications
    {
        public static Specification<BudgetHierarchy> ParentBudgetHierarchies()
        {
            return new DirectSpecification<BudgetHierarchy>(h => h.ParentId == null);
        }
    }
}
