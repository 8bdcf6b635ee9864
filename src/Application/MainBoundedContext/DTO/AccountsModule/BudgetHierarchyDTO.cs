/*
 * Describes one node in a budget hierarchy, optionally tied to a chart of account whose type,
 * code, name, cost distribution rule and currency are flattened onto it. Nodes link to one another
 * through ParentId, Parent and Children.
 */
using System;
using System.Collections.Generic;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BudgetHierarchyDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        public Guid? ParentId { get; set; }

        public BudgetHierarchyDTO Parent { get; set; }

        public List<BudgetHierarchyDTO> Children { get; set; }

        /// <summary>
        /// Nullable, so a node can exist without a chart of account; the flattened ChartOfAccount
        /// int fields then read as 0 unless set.
        /// </summary>
        public Guid? ChartOfAccountId { get; set; }

        public int ChartOfAccountAccountType { get; set; }

        public int ChartOfAccountAccountCode { get; set; }

        public string ChartOfAccountAccountName { get; set; }

        public Guid? ChartOfAccountCostDistributionRuleId { get; set; }

        public string ChartOfAccountCostDistributionRuleDescription { get; set; }

        public Guid? ChartOfAccountCurrencyId { get; set; }

        public string ChartOfAccountCurrencyISOCode { get; set; }

        public string ChartOfAccountCurrencyDescription { get; set; }

        public string Description { get; set; }

        public int Category { get; set; }

        public string Remarks { get; set; }

        public int Depth { get; set; }

        public bool IsLocked { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
