/*
 * Holds a bank linkage: a branch id, a chart of account id and a description.
 */
using System;
using Domain.Seedwork;

namespace Domain.MainBoundedContext.FrontOfficeModule.Aggregates.BankLinkageAgg
{
    public class BankLinkage : Entity
    {
        public Guid BranchId { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public string Description { get; set; }
    }
}
