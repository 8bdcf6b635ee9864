/*
 * Records one budget appropriation for a budget hierarchy node, posting period and branch, with an
 * adjustment type, total value and running balance.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BudgetAppropriationDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid BudgetHierarchyId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public Guid BranchId { get; set; }

        public string Description { get; set; }

        public int AdjustmentType { get; set; }

        public decimal TotalValue { get; set; }

        /// <summary>
        /// Stored next to TotalValue, not computed from it.
        /// </summary>
        public decimal RunningBalance { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
