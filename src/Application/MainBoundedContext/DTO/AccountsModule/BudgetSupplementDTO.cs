/*
 * Records a budget supplement from a source to a destination budget hierarchy node in one posting
 * period, with adjustment type, amount and value date.
 */
using System;

namespace Application.MainBoundedContext.DTO.AccountsModule
{
    public class BudgetSupplementDTO : BindingModelBase
    {
        public Guid Id { get; set; }

        /// <summary>
        /// Both ends are non-nullable Guids, so an unset one reads as Guid.Empty.
        /// </summary>
        public Guid SourceBudgetHierarchyId { get; set; }

        public Guid DestinationBudgetHierarchyId { get; set; }

        public Guid PostingPeriodId { get; set; }

        public string Description { get; set; }

        public int AdjustmentType { get; set; }

        public decimal Amount { get; set; }

        public DateTime ValueDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime CreatedDate { get; set; }
    }
}
