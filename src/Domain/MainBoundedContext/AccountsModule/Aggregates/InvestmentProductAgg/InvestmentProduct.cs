/*
 * An investment product with a code, description, chart of account, balance limits, annual
 * percentage yield, and lock and refund flags. InvestmentProductExemption holds a separate maximum
 * balance and appraisal multiplier keyed by branch, membership class and employment sector.
 */
using System;
using Domain.Seedwork;
using Domain.MainBoundedContext.AccountsModule.Aggregates.ChartOfAccountAgg;

namespace Domain.MainBoundedContext.AccountsModule.Aggregates.InvestmentProductAgg
{
    public class InvestmentProduct : Entity
    {
        public int Code { get; set; }

        public string Description { get; set; }

        public Guid ChartOfAccountId { get; set; }

        public virtual ChartOfAccount ChartOfAccount { get; set; }

        public decimal MinimumBalance { get; set; }

        public decimal MaximumBalance { get; set; }

        public decimal AnnualPercentageYield { get; set; }

        public bool IsLocked { get; set; }

        public bool IsRefundable { get; set; }
    }
}
