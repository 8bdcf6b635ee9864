/*
 * Treasury entity tied to one branch and one chart of account, with a free-text description.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.TreasuryAgg
{
    public class Treasury : Entity
    {
        public Guid BranchId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }
    }
}
